/*
 * Awake records the scene's component as the instance, so Instance returns null until the
 * NetManager object exists. SendData passes straight to CSocket, which connects on the first send.
 * Each frame, Update reads every complete packet and dispatches it by id. A login answer replaces
 * Hero's info, and chat goes to NtfManager's guild or private lists. Player and guild answers go
 * to the caches, which run the callbacks waiting on them; unknown ids are dropped.
 */
using System.IO;
using UnityEngine;

// Sends to the game server, and hands on what it answers.
public class GMNetManager : MonoBehaviour
{
    private static GMNetManager instance;

    private void Awake()
    {
        instance = this;
    }

    public static GMNetManager Instance()
    {
        return instance;
    }

    public void SendData(ushort id, byte[] body)
    {
        CSocket.Instance().Send(id, body);
    }

    private void Update()
    {
        ushort id;
        byte[] body;
        // Loops until Receive returns false, so all packets that have arrived are handled in one
        // frame.
        while (CSocket.Instance().Receive(out id, out body))
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(body));
            switch (id)
            {
                case PacketBuilder.GC_LOGIN_ACK:
                    Hero.Instance().m_Info = PlayerDisBaseInfo.Read(reader);
                    Debug.Log("Logged in as role " + Hero.Instance().RoleId);
                    break;
                case PacketBuilder.GC_CHAT_NTF:
                    // A chat body is a chat type byte followed by the ChatMsg.
                    byte chatType = reader.ReadByte();
                    ChatMsg msg = ChatMsg.Read(reader);
                    if (chatType == (byte)ENChatType.CHATTYPE_GUILD)
                    {
                        NtfManager.Instance().AddGuildChat(msg, false);
                    }
                    else
                    {
                        NTF_Chat ntf = new NTF_Chat();
                        ntf.stMSg = msg;
                        // Private chats are grouped by the sender's role id taken from the
                        // message.
                        NtfManager.Instance().AddPrivateChat(msg.stBaseInfo.dwRoleId, ntf, false);
                    }
                    break;
                case PacketBuilder.GC_QUERY_PLAYER_INFO_ACK:
                    SPlayerBaseInfo info = new SPlayerBaseInfo();
                    info.stInfo = PlayerDisBaseInfo.Read(reader);
                    OtherPlayerBaseInfoMgr.Instance().OnPlayerBaseInfoRecv(info);
                    // One answer feeds both the info cache and any RoleCompare panel waiting on
                    // that role.
                    OtherPlayerMgr.Instance().OnPlayerBaseInfoRecv(info);
                    break;
                case PacketBuilder.GC_QUERY_GUILD_INFO_ACK:
                    // A guild answer starts with the asking role id, which together with the guild
                    // id in the info rebuilds the cache key.
                    uint roleId = reader.ReadUInt32();
                    GuildBaseInfoMgr.Instance().OnGuildBaseInfoRecv(roleId, SGuildDisplayInfo.Read(reader));
                    break;
            }
        }
    }
}
