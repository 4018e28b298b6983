// The display info of guilds, with the title in the guild of the role asked for, asked of the game server once each.
public class GuildBaseInfoMgr : InfoCache<SGuildDisplayInfo>
{
    private static GuildBaseInfoMgr instance;

    public static GuildBaseInfoMgr Instance()
    {
        if (instance == null)
        {
            instance = new GuildBaseInfoMgr();
        }
        return instance;
    }

    public void GetGuildBaseInfo(uint guildId, uint roleId, GuildBaseInfoRecvDelegate callback, object data)
    {
        if (Get(Key(guildId, roleId), info => callback(info, data)))
        {
            PacketBuilder builder = new PacketBuilder();
            GMNetManager.Instance().SendData(builder.CGQueryGuildInfoReq(guildId, roleId), builder.GetPacket());
        }
    }

    public void OnGuildBaseInfoRecv(uint roleId, SGuildDisplayInfo info)
    {
        Recv(Key(info.dwGuildId, roleId), info);
    }

    private static ulong Key(uint guildId, uint roleId)
    {
        return ((ulong)guildId << 32) | roleId;
    }
}
