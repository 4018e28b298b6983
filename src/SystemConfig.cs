using UnityEngine;

// The player's settings: music and sound, on unless turned off.
public class SystemConfig
{
    private static SystemConfig instance;

    public static SystemConfig Instance()
    {
        if (instance == null)
        {
            instance = new SystemConfig();
        }
        return instance;
    }

    public bool IsMusicOn
    {
        get { return PlayerPrefs.GetInt("MusicOn", 1) == 1; }
    }

    public bool IsSoundOn
    {
        get { return PlayerPrefs.GetInt("SoundOn", 1) == 1; }
    }
}
