/*
 * Records, converts, receives and plays voice messages, then compares the files the client keeps,
 * the uploaded files and the chat text sent to another player. Recording length follows the player
 * clock that UnityPlayer.Frame advances. Downloads happen in the background, so the checks wait on
 * files and printed lines.
 */
using System;
using System.Collections;
using System.IO;
using Xunit;

public class VoiceTests : World
{
    /// <summary>
    /// Path of a voice file kept for role 1001, under the test's data folder.
    /// </summary>
    private string AV(string file)
    {
        return data + "/1/1001/AV/" + file;
    }

    [Fact]
    public void RecordingStoppedByTapOrAfter20SecondsIsUploadedAndSentToTheGuild()
    {
        Login("1001");
        CSocket bob = Other("1002");
        Host.Command("tap guildChatTab");
        // The first tap starts recording, with the label switched to Stop and the recording
        // animation shown. A 3-second frame and a second tap then send "#3#0" with a 32-hex-digit
        // file name. The uploaded file matches the one kept locally.
        Host.Command("tap voiceBtn");
        Assert.Equal("Stop", Text("voiceBtnName"));
        Assert.Contains("49voice_Ani", Host.Command("show"));
        UnityPlayer.Frame(3f);
        Host.Command("tap voiceBtn");
        Assert.Equal("Voice", Text("voiceBtnName"));
        string voice = ReceiveChat(bob);
        Assert.Matches("^3:voice#[0-9a-f]{32}\\.amr#3#0$", voice);
        string file = voice.Split('#')[1];
        Assert.Equal(File.ReadAllBytes(AV(file)), File.ReadAllBytes(Path.Combine(voiceFolder, file)));
        Assert.Equal("3\"", Text("time3"));
        Host.Command("tap voiceBtn");
        // After 19 one-second frames the recorder is still on, and the twentieth second stops it
        // by itself with length 20.
        for (int i = 0; i < 19; ++i)
        {
            UnityPlayer.Frame(1f);
        }
        Assert.Equal("Stop", Text("voiceBtnName"));
        UnityPlayer.Frame(1f);
        Assert.Equal("Voice", Text("voiceBtnName"));
        Assert.EndsWith("#20#0", ReceiveChat(bob));
        // closing the panel while recording stops the recorder
        Host.Command("tap voiceBtn");
        UnityPlayer.Frame(2f);
        UnityEngine.Object.Destroy(MessagePanel.Instance().gameObject);
        Assert.EndsWith("#2#0", ReceiveChat(bob));
    }

    [Fact]
    public void ConvertedVoiceIsUploadedAndSentPrivately()
    {
        Login("1001");
        CSocket bob = Other("1002");
        string wav = voiceFolder + "/v.wav", amr = voiceFolder + "/abcdef.amr";
        File.WriteAllText(wav, "w");
        File.WriteAllText(amr, "#!AMR\n");
        // The converter's 5.5 seconds is sent as 5. The wav is deleted, and the voice goes
        // privately to 1002, is stored once and is saved in that player's chat file.
        Send("WavToAmrIsOver", "{\"wavFile\":\"" + wav + "\",\"amrFile\":\"" + amr + "\",\"time\":\"5.5\",\"roleID\":1002}");
        Assert.False(File.Exists(wav));
        Assert.Equal("1:voice#abcdef.amr#5#0", ReceiveChat(bob));
        Assert.Single((ArrayList)NtfManager.Instance().AllPrivateChat[1002u]);
        Assert.Contains(">voice#abcdef.amr#5#0<", File.ReadAllText(data + "/1/1001/Chat/1002.xml"));
    }

    [Fact]
    public void VoicesOfOthersShowTheirLengthAreDownloadedAndPlayed()
    {
        Login("1001");
        CSocket bob = Other("1002");
        Host.Command("tap guildChatTab");
        string file = "0123456789abcdef0123456789abcdef.amr";
        foreach (string name in new[] { file, "a.amr", "b.amr" })
        {
            File.WriteAllText(Path.Combine(voiceFolder, name), "#!AMR\n");
        }
        // Voices said in the order 4, 8 and 9 seconds show in time3, time2 and time1.
        Say(bob, "voice#" + file + "#4#0");
        Say(bob, "voice#a.amr#8#0");
        Say(bob, "voice#b.amr#9#0");
        Until(() => File.Exists(AV(file)) && File.Exists(AV("a.amr")) && File.Exists(AV("b.amr")));
        Assert.Equal("4\"", Text("time3"));
        Assert.Equal("8\"", Text("time2"));
        Assert.Equal("9\"", Text("time1"));
        Assert.NotNull(Find<PackedSprite>("state3"));


        // play: the unread mark goes, the recorder waits for the voice's length
        Host.Command("tap playBtn3");
        Assert.ThrowsAny<ArgumentOutOfRangeException>(() => Find<PackedSprite>("state3"));
        Assert.Equal(1, Printed("Playing " + AV(file) + ": 6 bytes"));
        Assert.Equal("1", GuildChatSaveFile.Instance().GetStateOfVoice(file));
        Assert.False(Find<UIButton>("voiceBtn").controlIsEnabled);
        UnityPlayer.Frame(4f);
        Assert.True(Find<UIButton>("voiceBtn").controlIsEnabled);
        // a voice missing on the server is asked for three times, not without end
        Say(bob, "voice#gone.amr#2#0");
        Until(() => Printed("error: 404") == 3);
        // The extra frames, with real sleeps between them, give background requests time to run,
        // yet the missing file is still fetched only three times.
        for (int i = 0; i < 10; ++i)
        {
            System.Threading.Thread.Sleep(20);
            UnityPlayer.Frame(0.02f);
        }
        Assert.Equal(3, Printed("GET /data/voiceupload/gone.amr"));
    }
}
