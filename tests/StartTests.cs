/*
 * Checks start-up and quitting: the first screen, platform logoff, the back-key quit dialog and
 * the base fields of the five message types.
 */
using System;
using UnityEngine;
using Xunit;

public class StartTests : World
{
    private bool quit;

    /// <summary>
    /// xUnit makes a new instance for each test, so quit starts false every time and only this
    /// test's quit sets it.
    /// </summary>
    public StartTests()
    {
        Application.quitting += () => quit = true;
    }

    [Fact]
    public void TheExampleShowsTheMessagePanelAndQuits()
    {
        string screen = Host.Command("show");
        Assert.Contains("MessagePanel", screen);
        Assert.Contains("voiceBtnName: Voice", screen);
        Host.Command("quit");
        Assert.True(quit);
    }

    [Fact]
    public void PPLogoffQuitsTheProgram()
    {
        Send("OnPPLoginOff", "");
        Assert.True(quit);
    }

    [Fact]
    public void BackKeyOpensOneQuitDialog()
    {
        // Escape opens the quit dialog, and Home opens no second one, so there is just one info
        // label. Cancel closes it without quitting, while OK in a new dialog quits.
        Host.Command("key Escape");
        UnityPlayer.Frame(0.02f);
        Host.Command("key Home");
        UnityPlayer.Frame(0.02f);
        Assert.Equal("Quit", Text("title"));
        Assert.Equal("Quit the game?", Text("info"));
        Assert.ThrowsAny<ArgumentOutOfRangeException>(() => Find<SpriteText>("info", 2));
        Host.Command("tap cancelBtn");
        Assert.ThrowsAny<ArgumentOutOfRangeException>(() => Find<SpriteText>("info"));
        Assert.False(quit);
        Host.Command("key Escape");
        UnityPlayer.Frame(0.02f);
        Host.Command("tap okBtn");
        Assert.True(quit);
    }

    [Fact]
    public void MessagesKeepTheirTimeTypeAndView()
    {
        // The messages are listed in the order of ENMessageType, so index i is also the expected
        // type, and SetInfo's time 1000 + i comes back as messageTime.
        IMessage[] messages = { IMessage.CreateNewMsg<BATTLE_MSG>(), IMessage.CreateNewMsg<FRIEND_MSG>(),
            IMessage.CreateNewMsg<GIFT_MSG>(), IMessage.CreateNewMsg<MERCENARY_MSG>(), IMessage.CreateNewMsg<WANTED_MSG>() };
        for (int i = 0; i < messages.Length; ++i)
        {
            Assert.Equal(((ENMessageType)i).ToString(), messages[i].gameObject.name);
            Assert.Equal((ENMessageType)i, messages[i].GetMsgType());
            messages[i].SetInfo(1000u + (uint)i, null);
            Assert.Equal(1000 + i, messages[i].messageTime);
        }
        GameObject view = messages[0].CreateShowObj(Consts.ResPrefabPath + Consts.Res_16ChatList_Guild);
        Assert.NotNull(view.GetComponent<SpriteLink>());
        // A second CreateShowObj returns the same view instead of building another one.
        Assert.Same(view, messages[0].CreateShowObj(Consts.ResPrefabPath + Consts.Res_16ChatList_Guild));
    }
}
