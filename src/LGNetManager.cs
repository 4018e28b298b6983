using UnityEngine;

// Sends to the login server, which here is the game server's connection.
public class LGNetManager : MonoBehaviour
{
    private static LGNetManager instance;

    private void Awake()
    {
        instance = this;
    }

    public static LGNetManager Instance()
    {
        return instance;
    }

    public void SendData(ushort id, byte[] body)
    {
        CSocket.Instance().Send(id, body);
    }
}
