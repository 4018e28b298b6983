/*
 * Keeps two AudioSources on one persistent GameObject, one for music and one for sounds, and mutes
 * or unmutes each on request.
 */
using UnityEngine;

// Plays the music and the sounds, each through an AudioSource of its own.
public class SoundManager : MonoBehaviour
{
    private static SoundManager instance;
    private AudioSource music;
    private AudioSource sound;

    private void Awake()
    {
        instance = this;
        music = gameObject.AddComponent<AudioSource>();
        sound = gameObject.AddComponent<AudioSource>();
    }

    public static SoundManager Instance()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("SoundManager");
            // The holder survives scene loads, so the sources keep their mute state.
            DontDestroyOnLoad(go);
            // AddComponent runs Awake at once, which sets instance and both sources before the
            // return below.
            go.AddComponent<SoundManager>();
        }
        return instance;
    }

    public void TurnOnMusic()
    {
        music.mute = false;
    }

    public void TurnOffMusic()
    {
        music.mute = true;
    }

    public void TurnOnSound()
    {
        sound.mute = false;
    }

    public void TurnOffSound()
    {
        sound.mute = true;
    }
}
