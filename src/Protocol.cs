/*
 * Holds the player, guild and chat records carried in packet bodies, with Write and Read methods
 * built on BinaryWriter and BinaryReader. Each pair handles the fields in the same order, integers
 * as fixed-size little-endian values and byte-array text as strings, and ChatMsg nests a
 * PlayerDisBaseInfo ahead of its own fields. Reordering or retyping a field in one method but not
 * its partner breaks the format.
 */
using System.IO;

// The game server's messages. Names and images travel as length-prefixed UTF-8 strings.
public class PlayerDisBaseInfo
{
    public uint dwRoleId;
    public byte[] szName = new byte[0];
    public byte byGender;
    public ushort wLevel;
    public byte byRace;
    public uint dwGuildId;
    public byte[] szImage = new byte[0];

    public void Write(BinaryWriter w)
    {
        w.Write(dwRoleId);
        // BytesToString stops at the first 0, so any bytes after it are not sent.
        w.Write(Utility.BytesToString(szName));
        w.Write(byGender);
        w.Write(wLevel);
        w.Write(byRace);
        w.Write(dwGuildId);
        w.Write(Utility.BytesToString(szImage));
    }

    public static PlayerDisBaseInfo Read(BinaryReader r)
    {
        PlayerDisBaseInfo info = new PlayerDisBaseInfo();
        info.dwRoleId = r.ReadUInt32();
        // Read text comes back without zero padding: a name of {0x41, 0x42, 0, 0} is written as
        // "AB" and read back as two bytes.
        info.szName = Utility.StringToBytes(r.ReadString());
        info.byGender = r.ReadByte();
        info.wLevel = r.ReadUInt16();
        info.byRace = r.ReadByte();
        info.dwGuildId = r.ReadUInt32();
        info.szImage = Utility.StringToBytes(r.ReadString());
        return info;
    }
}

public class SPlayerBaseInfo
{
    public PlayerDisBaseInfo stInfo;
}

public class SGuildDisplayInfo
{
    public uint dwGuildId;
    public byte[] szName = new byte[0];
    public byte bySelfTitle;

    public void Write(BinaryWriter w)
    {
        w.Write(dwGuildId);
        w.Write(Utility.BytesToString(szName));
        w.Write(bySelfTitle);
    }

    public static SGuildDisplayInfo Read(BinaryReader r)
    {
        SGuildDisplayInfo info = new SGuildDisplayInfo();
        info.dwGuildId = r.ReadUInt32();
        info.szName = Utility.StringToBytes(r.ReadString());
        info.bySelfTitle = r.ReadByte();
        return info;
    }
}

public class ChatMsg
{
    public PlayerDisBaseInfo stBaseInfo;
    public uint dwSendTime;
    public byte[] szMsg = new byte[0];

    public void Write(BinaryWriter w)
    {
        // stBaseInfo must be set; a null one throws before any byte of the message is written.
        stBaseInfo.Write(w);
        w.Write(dwSendTime);
        w.Write(Utility.BytesToString(szMsg));
    }

    public static ChatMsg Read(BinaryReader r)
    {
        ChatMsg msg = new ChatMsg();
        msg.stBaseInfo = PlayerDisBaseInfo.Read(r);
        msg.dwSendTime = r.ReadUInt32();
        msg.szMsg = Utility.StringToBytes(r.ReadString());
        return msg;
    }
}

public class NTF_Chat
{
    public ChatMsg stMSg;
}

public class GuildChatNtf
{
    public ChatMsg msg;
    public bool isSelf;
}

public class GuildChatVoice
{
    public string amrFile;
    public int durationTime;
}

namespace FxGame
{
    public class SGemInfo
    {
        public uint dwId;
    }
}
