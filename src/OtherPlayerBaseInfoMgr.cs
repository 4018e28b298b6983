// The base info of other players, asked of the game server once each.
public class OtherPlayerBaseInfoMgr : InfoCache<SPlayerBaseInfo>
{
    private static OtherPlayerBaseInfoMgr instance;

    public static OtherPlayerBaseInfoMgr Instance()
    {
        if (instance == null)
        {
            instance = new OtherPlayerBaseInfoMgr();
        }
        return instance;
    }

    /// <summary>
    /// Get returns true only for the first request of a role not yet cached; later requests just
    /// wait for that answer.
    /// </summary>
    public void GetPlayerBaseInfo(uint roleId, PlayerBaseInfoRecvDelegate callback, object data)
    {
        if (Get(roleId, info => callback(info, data)))
        {
            PacketBuilder builder = new PacketBuilder();
            // Queries with type 0 for the role asked for.
            GMNetManager.Instance().SendData(builder.CGQueryPlayerInfoReq(roleId, 0), builder.GetPacket());
        }
    }

    public void OnPlayerBaseInfoRecv(SPlayerBaseInfo info)
    {
        // Keyed by the role id inside the answer, which matches the id used in GetPlayerBaseInfo.
        Recv(info.stInfo.dwRoleId, info);
    }
}
