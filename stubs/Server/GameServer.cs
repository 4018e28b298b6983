// Stand-in for the game server: roles and guilds from roles.txt; logins, guild and private chat, player and guild
// queries, name changes. Order checks are printed only (billing: nothing is credited). It prints every packet.
using System.Collections;
using System.Net;
using System.Net.Sockets;

public class GameServer
{
    private class Role
    {
        public string account;
        public byte title;
        public PlayerDisBaseInfo info = new PlayerDisBaseInfo();
        public BinaryWriter online;
    }

    private readonly List<Role> roles = new List<Role>();
    private readonly Dictionary<uint, string> guilds = new Dictionary<uint, string>();
    private readonly TcpListener listener;

    public GameServer(int port)
    {
        foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "roles.txt")))
        {
            string[] f = line.Split(' ');
            if (f[0] == "guild")
            {
                guilds[uint.Parse(f[1])] = f[2];
            }
            else if (f[0] == "role")
            {
                Role role = new Role { account = f[1], title = byte.Parse(f[8]) };
                role.info.dwRoleId = uint.Parse(f[2]);
                role.info.szName = Utility.StringToBytes(f[3]);
                role.info.byGender = byte.Parse(f[4]);
                role.info.byRace = byte.Parse(f[5]);
                role.info.wLevel = ushort.Parse(f[6]);
                role.info.dwGuildId = uint.Parse(f[7]);
                role.info.szImage = Utility.StringToBytes(f.Length > 9 ? f[9] : "");
                roles.Add(role);
            }
        }
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(Accept) { IsBackground = true }.Start();
    }

    private void Accept()
    {
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)) { IsBackground = true }.Start();
        }
    }

    private void Serve(TcpClient client)
    {
        Console.WriteLine("game: connected " + client.Client.RemoteEndPoint);
        BinaryReader reader = new BinaryReader(client.GetStream());
        BinaryWriter writer = new BinaryWriter(client.GetStream());
        Role me = null;
        try
        {
            while (true)
            {
                int length = reader.ReadInt32();
                ushort id = reader.ReadUInt16();
                BinaryReader body = new BinaryReader(new MemoryStream(reader.ReadBytes(length)));
                lock (roles)
                {
                    me = Handle(id, body, writer, me);
                }
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("game: " + e.Message);
        }
        lock (roles)
        {
            if (me != null && me.online == writer)
            {
                me.online = null;
            }
        }
        Console.WriteLine("game: closed " + (me == null ? "" : "by role " + me.info.dwRoleId));
    }

    private Role Handle(ushort id, BinaryReader body, BinaryWriter writer, Role me)
    {
        switch (id)
        {
            case PacketBuilder.CG_NEW_LOGIN_REQ:
                byte loginType = body.ReadByte();
                string json = body.ReadString();
                Console.WriteLine("game: CGNewLoginReq type " + loginType + " " + json);
                Hashtable login = (Hashtable)MiniJSON.jsonDecode(json);
                string account = (string)(login["Uin"] ?? login["Id"]);
                Role role = roles.Find(r => r.account == account);
                if (role == null)
                {
                    Console.WriteLine("game: no role for account " + account);
                    return me;
                }
                role.online = writer;
                Send(writer, PacketBuilder.GC_LOGIN_ACK, role.info.Write);
                return role;
            case PacketBuilder.CG_CHANGE_NAME_IMAGE_REQ:
                string nickName = body.ReadString();
                Console.WriteLine("game: CGChangeNameImageReq " + nickName + " " + body.ReadString());
                if (me != null)
                {
                    me.info.szName = Utility.StringToBytes(nickName);
                }
                return me;
            case PacketBuilder.CG_CHAT_SEND:
                byte chatType = body.ReadByte();
                uint target = body.ReadUInt32();
                ChatMsg msg = new ChatMsg { stBaseInfo = me.info, dwSendTime = (uint)Utility.GetNowUTC(), szMsg = Utility.StringToBytes(body.ReadString()) };
                Console.WriteLine("game: CGChatSend type " + chatType + " to " + target + " " + Utility.BytesToString(msg.szMsg));
                bool guildChat = chatType == (byte)ENChatType.CHATTYPE_GUILD;
                foreach (Role to in roles.Where(r => r.online != null && r != me && (guildChat ? r.info.dwGuildId == target : r.info.dwRoleId == target)))
                {
                    Send(to.online, PacketBuilder.GC_CHAT_NTF, w => { w.Write(chatType); msg.Write(w); });
                }
                return me;
            case PacketBuilder.CG_QUERY_PLAYER_INFO_REQ:
                uint roleId = body.ReadUInt32();
                Console.WriteLine("game: CGQueryPlayerInfoReq " + roleId + " type " + body.ReadByte());
                Role player = roles.Find(r => r.info.dwRoleId == roleId);
                if (player != null)
                {
                    Send(writer, PacketBuilder.GC_QUERY_PLAYER_INFO_ACK, player.info.Write);
                }
                return me;
            case PacketBuilder.CG_QUERY_GUILD_INFO_REQ:
                SGuildDisplayInfo guild = new SGuildDisplayInfo { dwGuildId = body.ReadUInt32() };
                uint memberId = body.ReadUInt32();
                Console.WriteLine("game: CGQueryGuildInfoReq " + guild.dwGuildId + " role " + memberId);
                Role member = roles.Find(r => r.info.dwRoleId == memberId && r.info.dwGuildId == guild.dwGuildId);
                if (guilds.ContainsKey(guild.dwGuildId))
                {
                    guild.szName = Utility.StringToBytes(guilds[guild.dwGuildId]);
                    guild.bySelfTitle = member == null ? (byte)0 : member.title;
                    Send(writer, PacketBuilder.GC_QUERY_GUILD_INFO_ACK, w => { w.Write(memberId); guild.Write(w); });
                }
                return me;
            case PacketBuilder.CG_PP_CHECK_REQ:
                Console.WriteLine("game: CGPPCheckReq " + body.ReadString());
                return me;
            case PacketBuilder.CG_ORDER_REQ:
                Console.WriteLine("game: CGOrderReq " + body.ReadString());
                return me;
        }
        Console.WriteLine("game: unknown packet " + id);
        return me;
    }

    private static void Send(BinaryWriter to, ushort id, Action<BinaryWriter> write)
    {
        MemoryStream body = new MemoryStream();
        write(new BinaryWriter(body));
        to.Write((int)body.Length);
        to.Write(id);
        to.Write(body.ToArray());
        to.Flush();
    }
}
