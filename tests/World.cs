/*
 * Test base class that boots the game against a local web server and game server and drives it
 * frame by frame. The static constructor starts both servers once per run on ports taken from the
 * operating system. Each instance constructor drops the shared connection, resets the player,
 * clears singletons, points every server URL at those ports and builds a fresh scene. The helpers
 * pump frames until a condition holds, log players in, and exchange chat packets over extra
 * connections.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game anew as the example does, against the server stand-ins on free ports.
public class World
{
    /// <summary>
    /// FreePort binds port 0 so the operating system picks an unused port, reads it back and then
    /// releases it for the servers to bind.
    /// </summary>
    private static readonly int webPort = FreePort(), gamePort = FreePort();
    /// <summary>
    /// The web server serves the parent of this random temp folder, so voice uploads land under it.
    /// </summary>
    protected static readonly string voiceFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "voiceupload");
    protected readonly string data = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
    private readonly StringWriter log = new StringWriter();

    static World()
    {
        WebServer.Start(webPort, Path.GetDirectoryName(voiceFolder));
        new GameServer(gamePort);
    }

    public World()
    {
        CSocket.Instance().Close();
        Thread.Sleep(50);
        // Console output goes into log, which Printed searches; Synchronized serializes writes
        // from any thread.
        Console.SetOut(TextWriter.Synchronized(log));
        UnityPlayer.Reset();
        // Nulls every static non-public field named instance in the game's assembly, so each
        // singleton is rebuilt fresh for the next test.
        foreach (Type t in typeof(Hero).Assembly.GetTypes())
        {
            FieldInfo instance = t.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic);
            if (instance != null)
            {
                instance.SetValue(null, null);
            }
        }
        // Tests may set a pay error code, so it is put back to zero before each test.
        WebServer.PayErrorCode = 0;
        Consts.PLATFORM = EN_PLATFORM.Platform_91;
        Consts.LOGIN_SID_CHECK = "http://localhost:" + webPort + "/uc/checksid?";
        StoredData.Instance().StoreKeyValue(Consts.Store_UploadVoiceUrl, "http://localhost:" + webPort + "/");
        StoredData.Instance().StoreKeyValue(Consts.Store_PayOrderUrl, "http://localhost:" + webPort + "/pay_order.php?");
        StoredData.Instance().StoreKeyValue(Consts.Store_GameServerPort, "" + gamePort);
        Host.BuildScene(data, null);
        UnityPlayer.Frame(0.02f);
    }

    private static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // runs frames until done, for at most 8 seconds
    protected static void Until(Func<bool> done)
    {
        // At most 400 steps of a 20 ms sleep plus one 0.02 s frame, which is the 8 seconds; the
        // assert then fails if done still returns false.
        for (int i = 0; i < 400 && !done(); ++i)
        {
            Thread.Sleep(20);
            UnityPlayer.Frame(0.02f);
        }
        Assert.True(done());
    }

    // how often the program or the servers printed this
    protected int Printed(string text)
    {
        // Escaping makes text match literally; the count is of non-overlapping matches, so "aa" in
        // "aaa" counts once.
        return Regex.Matches(log.ToString(), Regex.Escape(text)).Count;
    }

    protected static void Send(string method, string message)
    {
        UnityPlayer.UnitySendMessage("NdInterface", method, message);
    }

    protected static void Login(string account)
    {
        Send("OnGFLoginSuccess", "{\"uin\":\"" + account + "\",\"nickName\":\"n\"}");
        // A nonzero RoleId marks the login as finished.
        Until(() => Hero.Instance().RoleId != 0);
    }

    protected static ChatMsg Msg(uint roleId, string text)
    {
        ChatMsg msg = new ChatMsg();
        msg.stBaseInfo = new PlayerDisBaseInfo();
        msg.stBaseInfo.dwRoleId = roleId;
        msg.szMsg = Utility.StringToBytes(text);
        return msg;
    }

    protected static string Text(string name, int n = 1)
    {
        return Host.Find<SpriteText>(name, n).Text;
    }

    protected static T Find<T>(string name, int n = 1) where T : class
    {
        return Host.Find<T>(name, n);
    }

    // another player of the game, on a connection of its own
    protected static CSocket Other(string account)
    {
        CSocket other = new CSocket();
        PacketBuilder builder = new PacketBuilder();
        // Logs the new connection in with the account as JSON and waits for the login
        // acknowledgement.
        other.Send(builder.CGNewLoginReq(3, "{\"Id\":\"" + account + "\"}"), builder.GetPacket());
        Receive(other, PacketBuilder.GC_LOGIN_ACK);
        return other;
    }

    protected static BinaryReader Receive(CSocket socket, ushort wanted)
    {
        ushort id = 0;
        byte[] body = null;
        bool received = false;
        // Once received is true, the || short-circuits and the socket is not read again, so id and
        // body keep the wanted packet.
        Until(() => received = received || socket.Receive(out id, out body) && id == wanted);
        return new BinaryReader(new MemoryStream(body));
    }

    // the chat type and text of the next chat that comes
    protected static string ReceiveChat(CSocket socket)
    {
        BinaryReader reader = Receive(socket, PacketBuilder.GC_CHAT_NTF);
        byte chatType = reader.ReadByte();
        // The byte prints as a number, so chat type 3 with text hi gives "3:hi".
        return chatType + ":" + Utility.BytesToString(ChatMsg.Read(reader).szMsg);
    }

    protected static void Say(CSocket socket, string text)
    {
        PacketBuilder builder = new PacketBuilder();
        socket.Send(builder.CGChatSend(3, 7, text), builder.GetPacket());
    }
}
