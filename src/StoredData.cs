using System.Collections;
using UnityEngine;

// What the game keeps: PlayerPrefs first, else the settings file Resources/Config/Settings.txt (key=value lines).
public class StoredData
{
    private static StoredData instance;
    private Hashtable settings = new Hashtable();
    private Hashtable objValues = new Hashtable();

    public static StoredData Instance()
    {
        if (instance == null)
        {
            instance = new StoredData();
        }
        return instance;
    }

    private StoredData()
    {
        TextAsset text = Resources.Load("Config/Settings") as TextAsset;
        foreach (string line in text.text.Split('\n'))
        {
            int equals = line.IndexOf('=');
            if (equals > 0)
            {
                settings[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
            }
        }
    }

    public string NowServerId
    {
        get { return GetValueByKey(Consts.Store_ServerId); }
    }

    public string GetValueByKey(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetString(key);
        }
        return settings.ContainsKey(key) ? (string)settings[key] : string.Empty;
    }

    public void StoreKeyValue(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public void StoreKeyObjValue(string key, object value)
    {
        objValues[key] = value;
    }

    public object GetKeyObjValue(string key)
    {
        return objValues[key];
    }
}
