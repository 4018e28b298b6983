/*
 * Each PacketBuilder builds one message body. A CG method writes its fields with a BinaryWriter
 * into a memory stream and returns the message id. GetPacket then returns the bytes, and CSocket
 * sends them after the length and id header. The GC ids are the ones GMNetManager dispatches on
 * when reading answers.
 */
using System.IO;

// Writes the body of a message to the game server; each CGxxx returns the message's id.
public class PacketBuilder
{
    /// <summary>
    /// Ids sent as the uint16 in the CSocket header; they must match the game server's.
    /// </summary>
    public const ushort CG_NEW_LOGIN_REQ = 1;
    public const ushort CG_CHANGE_NAME_IMAGE_REQ = 2;
    public const ushort CG_CHAT_SEND = 3;
    public const ushort CG_QUERY_PLAYER_INFO_REQ = 4;
    public const ushort CG_QUERY_GUILD_INFO_REQ = 5;
    public const ushort CG_PP_CHECK_REQ = 6;
    public const ushort CG_ORDER_REQ = 7;
    // from the game server
    public const ushort GC_LOGIN_ACK = 101;
    public const ushort GC_CHAT_NTF = 102;
    public const ushort GC_QUERY_PLAYER_INFO_ACK = 103;
    public const ushort GC_QUERY_GUILD_INFO_ACK = 104;

    private MemoryStream stream = new MemoryStream();
    private BinaryWriter writer;

    public PacketBuilder()
    {
        writer = new BinaryWriter(stream);
    }

    public byte[] GetPacket()
    {
        // Returns a copy of every byte written so far, so calling it before a CG method yields an
        // empty body.
        return stream.ToArray();
    }

    public ushort CGNewLoginReq(byte loginType, string json)
    {
        writer.Write(loginType);
        // BinaryWriter writes a string as a 7-bit encoded byte length followed by UTF-8 bytes.
        writer.Write(json);
        return CG_NEW_LOGIN_REQ;
    }

    public ushort CGChangeNameImageReq(string nickName, string content)
    {
        writer.Write(nickName);
        writer.Write(content);
        return CG_CHANGE_NAME_IMAGE_REQ;
    }

    public ushort CGChatSend(byte chatType, uint targetId, string text)
    {
        // For chat type 3, any target and "hi", the body is 1 + 4 + 1 + 2 = 8 bytes, with the uint
        // little-endian.
        writer.Write(chatType);
        writer.Write(targetId);
        writer.Write(text);
        return CG_CHAT_SEND;
    }

    public ushort CGQueryPlayerInfoReq(uint roleId, byte queryType)
    {
        writer.Write(roleId);
        // The role id is 4 bytes and the query type 1 byte, in that order.
        writer.Write(queryType);
        return CG_QUERY_PLAYER_INFO_REQ;
    }

    public ushort CGQueryGuildInfoReq(uint guildId, uint roleId)
    {
        writer.Write(guildId);
        writer.Write(roleId);
        return CG_QUERY_GUILD_INFO_REQ;
    }

    public ushort CGPPCheckReq(string orderId)
    {
        writer.Write(orderId);
        return CG_PP_CHECK_REQ;
    }

    public ushort CGOrderReq(string orderId)
    {
        writer.Write(orderId);
        return CG_ORDER_REQ;
    }
}
