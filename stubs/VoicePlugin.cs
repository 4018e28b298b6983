// Stand-in for the phone's native plugin (a device: no microphone, speaker or process here).
// The recorder writes an AMR file of silent frames as long as the recording took on the player's clock.
using System.Collections;
using System.IO;
using UnityEngine;

public static class VoicePlugin
{
    private static string recordPath;
    private static string recordFile;
    private static float recordStart;

    public static void startRecorder(string path, string file)
    {
        recordPath = path;
        recordFile = file;
        recordStart = Time.time;
    }

    public static void stopRecorder(int roleId)
    {
        int milliseconds = (int)((Time.time - recordStart) * 1000);
        string amrFile = recordPath + "/" + recordFile + ".amr";
        using (FileStream amr = File.Create(amrFile))
        {
            amr.Write(System.Text.Encoding.ASCII.GetBytes("#!AMR\n"));
            for (int i = 0; i < milliseconds / 20; ++i)
            {
                amr.WriteByte(0x7C); // a NO_DATA frame: silence
            }
        }
        Hashtable result = new Hashtable();
        result["file"] = amrFile;
        result["roleId"] = roleId;
        result["time"] = milliseconds;
        UnityPlayer.UnitySendMessage("NdInterface", "AndroidStopRecorder", MiniJSON.jsonEncode(result));
    }

    public static void playRecorder(string file)
    {
        string amrFile = file + ".amr";
        Debug.Log("Playing " + amrFile + (File.Exists(amrFile) ? ": " + new FileInfo(amrFile).Length + " bytes" : ": missing"));
    }

    public static void exitProgram()
    {
        Application.Quit();
    }
}
