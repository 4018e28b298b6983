/*
 * Serves string values by key from saved player data, with the bundled settings as fallback, and
 * keeps an in-memory object table that lasts only while the program runs.
 */
using System.Collections;
using UnityEngine;

// What the game keeps: PlayerPrefs first, else the settings file Resources/Config/Settings.txt (key=value lines).
public class StoredData
{
    private static StoredData instance;
    /// <summary>
    /// Read once, when Instance() first makes the object.
    /// </summary>
    private Hashtable settings = Utility.ReadKeyValues("Config/Settings");
    private Hashtable objValues = new Hashtable();

    public static StoredData Instance()
    {
        if (instance == null)
        {
            instance = new StoredData();
        }
        return instance;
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
        // A key in neither source gives an empty string, not null.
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
        // An unset key gives null, so RechargePanel's true.Equals check yields false.
        return objValues[key];
    }
}
