/*
 * Sends platform SDK callbacks and other native messages to the game, then checks the hero, the
 * values in StoredData and the requests printed by the servers. Results come back over the
 * network, so most checks wait with Until.
 */
using UnityEngine;
using Xunit;

public class LoginTests : World
{
    [Fact]
    public void PlatformLoginsFillTheHero()
    {
        // Each row gives the callback name, its JSON and the StoredData key that should then hold
        // the uin 1001.
        string[][] logins = {
            new[] { "OnNdLoginSuccess", """{"loggerType":1,"uin":"1001","nickName":"A","checkSum":"c","sessionId":"s"}""", Consts.Store_91_Uin },
            new[] { "OnGFLoginSuccess", """{"uin":"1001","nickName":"A"}""", Consts.Store_GFan_Uid },
            new[] { "OnDJLoginSuccess", """{"mid":"1001"}""", Consts.Store_DJ_Uin },
            new[] { "OnPPLoginSuccess", """{"uid":"1001","nickname":"A","msgGameServer":"m"}""", Consts.Store_PP_Uid },
            new[] { "OnQQLoginSuccess", """{"uid":"1001","nickname":"A"}""", Consts.Store_QQ_OPEN_ID } };
        foreach (string[] login in logins)
        {
            // The hero's info is cleared before each login, so Until waits for this login's reply
            // and not for the one before.
            Hero.Instance().m_Info = new PlayerDisBaseInfo();
            Send(login[0], login[1]);
            Until(() => Hero.Instance().RoleId == 1001);
            Assert.Equal("1001", StoredData.Instance().GetValueByKey(login[2]));
        }
        Assert.Equal("Alice", Utility.BytesToString(Hero.Instance().m_Info.szName));
        Assert.Equal(30, Hero.Instance().m_Info.wLevel);
        Assert.Equal(7u, Hero.Instance().GuildId);
        // Five successful logins, so five login requests reach the game server.
        Assert.Equal(5, Printed("game: CGNewLoginReq"));
    }

    [Fact]
    public void UcLoginIsCheckedWithTheSignInService()
    {
        // The sid is checked with the sign-in service. The service's nickname, uc_s1, is stored
        // along with the sid as the UC uin.
        Send("OnCheckUCLoginBySid", "s1");
        Until(() => Hero.Instance().RoleId == 2001);
        Assert.Equal("uc_s1", StoredData.Instance().GetValueByKey(Consts.Store_NickName));
        Assert.Equal("s1", StoredData.Instance().GetValueByKey(Consts.Store_UC_Uin));
    }

    [Fact]
    public void WhatIsNotJsonLacksFieldsOrIsRefusedSendsNothing()
    {
        // Each of these fails: text that is not JSON, a PP login without msgGameServer, and an
        // empty sid that the service refuses. So the only login request comes from Login.
        Send("OnNdLoginSuccess", "not json");
        Send("OnPPLoginSuccess", """{"uid":"1001","nickname":"A"}""");
        Send("OnCheckUCLoginBySid", "");
        Until(() => Printed("UC_SDK returns error") == 1);
        Login("1001");
        Assert.Equal(1, Printed("game: CGNewLoginReq"));
    }

    [Fact]
    public void LeavingThePlatformWithANewNicknameRenamesTheRole()
    {
        Send("OnNdLoginSuccess", """{"loggerType":1,"uin":"1004","nickName":"Dave","checkSum":"c","sessionId":"s"}""");
        Until(() => Hero.Instance().RoleId == 1004);
        // Leaving with the unchanged nickname renames nothing, and only "Davey" causes one rename
        // request. The new name then reaches the player info the game reads back.
        Send("OnNdLeavePlatform", """{"nickName":"Dave","checkSum":"c"}""");
        Send("OnNdLeavePlatform", """{"nickName":"Davey","checkSum":"c"}""");
        Assert.Equal("Davey", StoredData.Instance().GetValueByKey(Consts.Store_NickName));
        string name = null;
        OtherPlayerBaseInfoMgr.Instance().GetPlayerBaseInfo(1004, (info, data) => name = Utility.BytesToString(info.stInfo.szName), null);
        Until(() => name == "Davey");
        Assert.Equal(1, Printed("CGChangeNameImageReq"));
    }

    [Fact]
    public void BecomingActiveClosesTheConnectionAndTheNextSendOpensIt()
    {
        Login("1001");
        // Becoming active drops the game connection. The pay check afterwards has to connect
        // again, which makes two connects in all.
        Send("OnDidBecomeActive", "");
        Until(() => Printed("game: closed by role 1001") == 1);
        Send("OnGFPayResult", """{"success":true,"errorStr":"","orderId":"o1"}""");
        Until(() => Printed("CGPPCheckReq o1") == 1);
        Assert.Equal(2, Printed("game: connected"));
    }

    [Fact]
    public void DeviceTokenIsKeptWhenPushIsOnAndMemoryWarningUnloads()
    {
        Send("OnGotDeviceToken", """{"canPush":"1","deviceToken":"t1"}""");
        // The second token comes with push off: CanPush becomes "0", but the stored token stays
        // t1.
        Send("OnGotDeviceToken", """{"canPush":"0","deviceToken":"t2"}""");
        Assert.Equal("0", StoredData.Instance().GetValueByKey(Consts.Store_CanPush));
        Assert.Equal("t1", StoredData.Instance().GetValueByKey(Consts.Store_DeviceToken));
        Object asset = Resources.Load("Config/Settings");
        // The memory warning unloads loaded assets, so loading the same path again gives a
        // different object.
        Send("OnMemoryWarning", "");
        Assert.NotSame(asset, Resources.Load("Config/Settings"));
    }
}
