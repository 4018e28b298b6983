/*
 * Wraps the voice recorder and exit calls of the native plugin. Each wrapper checks
 * Application.platform. On the iPhone it calls a function linked into the app through
 * "__Internal". On Android it calls the Java class's static method of the same name with the same
 * arguments. On any other platform it does nothing.
 */
using System.Runtime.InteropServices;
using UnityEngine;

// The phone's native plugin: the iPhone's by its functions, Android's by its Java class.
public class NativeInterface
{
    /// <summary>
    /// The Java class whose static methods startRecorder, stopRecorder, playRecorder and
    /// exitProgram are called on Android.
    /// </summary>
    private const string ANDROID_PLUGIN = "com.game.plugin.VoicePlugin";

    [DllImport("__Internal")]
    private static extern void _startRecorder(string path, string file);

    [DllImport("__Internal")]
    private static extern void _stopRecorder(int roleId);

    [DllImport("__Internal")]
    private static extern void _playRecorder(string file);

    [DllImport("__Internal")]
    private static extern void _exitProgram();

    public static void AVAudioRecorderIphone_Wrapper(string path, string file)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _startRecorder(path, file);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            // A new AndroidJavaClass is made for every call; none is kept between calls.
            new AndroidJavaClass(ANDROID_PLUGIN).CallStatic("startRecorder", path, file);
        }
    }

    public static void AVAudioRecorderStop_Wrapper(int roleId)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _stopRecorder(roleId);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            new AndroidJavaClass(ANDROID_PLUGIN).CallStatic("stopRecorder", roleId);
        }
    }

    public static void AVAudioRecorderPlay_Wrapper(string file)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _playRecorder(file);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            new AndroidJavaClass(ANDROID_PLUGIN).CallStatic("playRecorder", file);
        }
    }

    public static void ExitProgram_Wrapper()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _exitProgram();
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            new AndroidJavaClass(ANDROID_PLUGIN).CallStatic("exitProgram");
        }
    }
}
