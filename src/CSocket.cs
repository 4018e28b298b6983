using System;
using System.IO;
using System.Net.Sockets;

// The connection to the game server (host and port of the settings), opened on the first send.
// A packet is [int32 body length][uint16 message id][body].
public class CSocket
{
    private static CSocket instance;
    private TcpClient client;
    private BinaryReader reader;
    private BinaryWriter writer;

    public static CSocket Instance()
    {
        if (instance == null)
        {
            instance = new CSocket();
        }
        return instance;
    }

    public void Send(ushort id, byte[] body)
    {
        if (client == null)
        {
            client = new TcpClient(StoredData.Instance().GetValueByKey(Consts.Store_GameServerHost),
                int.Parse(StoredData.Instance().GetValueByKey(Consts.Store_GameServerPort)));
            reader = new BinaryReader(client.GetStream());
            writer = new BinaryWriter(client.GetStream());
        }
        writer.Write(body.Length);
        writer.Write(id);
        writer.Write(body);
        writer.Flush();
    }

    // a whole received packet, or false when none has come
    public bool Receive(out ushort id, out byte[] body)
    {
        id = 0;
        body = null;
        if (client == null || client.Available < 6)
        {
            return false;
        }
        int length = reader.ReadInt32();
        id = reader.ReadUInt16();
        body = reader.ReadBytes(length);
        return true;
    }

    public void Close()
    {
        if (client != null)
        {
            client.Close();
            client = null;
        }
    }
}
