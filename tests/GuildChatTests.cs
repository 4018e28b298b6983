/*
 * Drives the guild chat panel through host commands and game calls, then checks the shown list,
 * muted sounds, the draft, the server traffic and the stored messages. Messages come in two ways:
 * added straight through NtfManager, or sent by a second logged-in socket and awaited with Until.
 * Each item's sender details are filled in later, so the tests wait for them before asserting.
 */
using System;
using UnityEngine;
using Xunit;

public class GuildChatTests : World
{
    [Fact]
    public void OpeningShowsTheNewestEightScrollsSilencesTheGameAndKeepsTheDraft()
    {
        // Ten messages, m1 to m10, are added before the panel opens, so the eight-item list starts
        // at m3 and ends at m10.
        for (int i = 1; i <= 10; ++i)
        {
            NtfManager.Instance().AddGuildChat(Msg(1002, "m" + i), false);
        }
        Host.Command("tap guildChatTab");
        Assert.Equal(8, Find<UIScrollList>("guildList").Count);
        Assert.Equal("m3", Text("info"));
        Assert.Equal("m10", Text("info", 8));
        // A scroll of -0.5 moves the window back one message to m2 through m9. From there, 0.5
        // leaves it at m2, and 1.5 returns it to the newest eight, starting at m3.
        Host.Command("scroll -0.5");
        Assert.Equal("m2", Text("info"));
        Assert.Equal("m9", Text("info", 8));
        Host.Command("scroll 0.5");
        Assert.Equal("m2", Text("info"));
        Host.Command("scroll 1.5");
        Assert.Equal("m3", Text("info"));
        // Every AudioSource under the sound manager stays muted while the panel shows, and
        // HideContent unmutes all of them.
        AudioSource[] sources = SoundManager.Instance().gameObject.GetComponentsInChildren<AudioSource>();
        Assert.All(sources, source => Assert.True(source.mute));
        GuildChatContainer.Instance().HideContent();
        Assert.All(sources, source => Assert.False(source.mute));
        GuildChatContainer.Instance().ShowContent();
        Host.Command("type guildChatInput draft");
        // The typed draft has to outlive a destroyed and reopened message panel. The frame lets
        // the new panel's Start run, since Frame calls Start before a behaviour's first Update.
        UnityEngine.Object.Destroy(MessagePanel.Instance().gameObject);
        Host.Command("open Prefabs/UI/MessagePanel");
        UnityPlayer.Frame(0.02f);
        Assert.Equal("draft", Find<UITextField>("guildChatInput").Text);
    }

    [Fact]
    public void SendingFiltersWordsAndReachesTheGuild()
    {
        Login("1001");
        CSocket bob = Other("1002");
        Host.Command("tap guildChatTab");
        // This first tap, with an empty field, adds nothing: after the second send, AllGuildChat
        // holds a single entry.
        Host.Command("tap guildChatBtn");
        Host.Command("type guildChatInput you damn fool");
        Host.Command("tap guildChatBtn");
        // The bad word is masked before it reaches the other player. The 3: prefix goes with guild
        // messages here, while the private voice in VoiceTests carries 1:.
        Assert.Equal("3:you ** fool", ReceiveChat(bob));
        Assert.Single(NtfManager.Instance().AllGuildChat);
        Assert.Equal("you ** fool", Text("info"));
        Assert.Equal("", Find<UITextField>("guildChatInput").Text);
    }

    [Fact]
    public void AHeroWithNoGuildIsToldSo()
    {
        Login("1004");
        // Role 1004 has no guild, so sending only opens a message box with an OK button and no
        // cancel button. A voice sent for that role is refused too, and neither attempt stores a
        // message.
        Host.Command("type guildChatInput hi");
        Host.Command("tap guildChatBtn");
        Assert.Equal("Join a guild to chat in it.", Text("info"));
        Assert.ThrowsAny<ArgumentOutOfRangeException>(() => Find<UIButton>("cancelBtn"));
        Host.Command("tap okBtn");
        NdInterface.Instance().SendVoiceToServer("voice#f.amr#2#0", 1004);
        Assert.Equal("No guild", Text("title"));
        Assert.Empty(NtfManager.Instance().AllGuildChat);
    }

    [Fact]
    public void MessagesOfOthersArriveAndAtMost300AreKept()
    {
        Login("1001");
        CSocket bob = Other("1002");
        Host.Command("tap guildChatTab");
        // The message arrives through the other socket, so the test waits for it rather than
        // asserting at once.
        Say(bob, "hi all");
        Until(() => NtfManager.Instance().AllGuildChat.Count == 1);
        Assert.Equal("hi all", Text("info"));
        // plain text that starts like a voice shows as text
        Say(bob, "voice");
        // A voice needs a numeric length field, so "x" here makes the message stay plain text.
        Say(bob, "voice#a.amr#x#0");
        Until(() => NtfManager.Instance().AllGuildChat.Count == 3);
        Assert.Equal("voice", Text("info", 2));
        Assert.Equal("voice#a.amr#x#0", Text("info", 3));
        // The list already holds 3 messages, and 300 more make 303. The cap keeps the newest 300,
        // so the first stored is m1, and the view shows m293 to m300.
        for (int i = 1; i <= 300; ++i)
        {
            NtfManager.Instance().AddGuildChat(Msg(1002, "m" + i), false);
        }
        Assert.Equal(300, NtfManager.Instance().AllGuildChat.Count);
        Assert.Equal("m1", Utility.BytesToString(((GuildChatNtf)NtfManager.Instance().AllGuildChat[0]).msg.szMsg));
        Assert.Equal(8, Find<UIScrollList>("guildList").Count);
        Assert.Equal("m293", Text("info"));
        Assert.Equal("m300", Text("info", 8));
    }

    [Fact]
    public void ItemsShowTheSendersDetailsAndTheirIconsShowThePlayer()
    {
        Login("1001");
        Host.Command("tap guildChatTab");
        NtfManager.Instance().AddGuildChat(Msg(1001, "mine"), true);
        NtfManager.Instance().AddGuildChat(Msg(1002, "bob"), false);
        NtfManager.Instance().AddGuildChat(Msg(1003, "carol"), false);
        // Sender details arrive after the items are added, so the test waits until all three guild
        // labels are filled.
        Until(() => Text("guildName", 1) != "" && Text("guildName", 2) != ""
            && Text("guildName", 3) != "");
        Assert.Equal("Leader", Text("guildName", 1));
        Assert.Equal("Member", Text("guildName", 2));
        Assert.Equal("Wolves", Text("guildName", 3));
        Assert.Equal("Bob", Text("name", 2));
        Assert.Equal("25", Text("level", 2));
        // The player's own item gets the red background, and the others keep the original white.
        Assert.Equal(Consts.CONDITION_RED, Find<PackedSprite>("bg", 1).Color);
        Assert.Equal(Consts.WORLD_CHAT_ORIGINAL_WHITE, Find<PackedSprite>("bg", 2).Color);
        Assert.Equal(Consts.GetRoleAvatar(0, 2), Find<PackedSprite>("headIcon", 2).frame);
        Assert.NotNull(Find<PackedSprite>("headIcon", 2).material);
        // Bob's head icon gets an avatar frame and a material, while carol's has no material.
        Assert.Null(Find<PackedSprite>("headIcon", 3).material);
        // The player's own icon opens no RoleCompare view. Bob's icon opens one, and it fills in
        // later. Only one info request for 1002 goes out across the items and the view.
        Host.Command("tap iconBtn 1");
        Assert.ThrowsAny<ArgumentOutOfRangeException>(() => Find<SpriteLink>("RoleCompare"));
        Host.Command("tap iconBtn 2");
        SpriteLink view = Find<SpriteLink>("RoleCompare");
        Until(() => view.GetSpriteText("name").Text == "Bob");
        Assert.Equal("25", view.GetSpriteText("level").Text);
        Assert.Equal(1, Printed("CGQueryPlayerInfoReq 1002 type 1"));
    }
}
