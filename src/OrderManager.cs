// Tells the game server of platform orders to check and of paid orders.
public class OrderManager
{
    /// <summary>
    /// Each request builds its own PacketBuilder, so no body bytes carry over between messages.
    /// </summary>
    private static OrderManager instance;

    public static OrderManager Instance()
    {
        if (instance == null)
        {
            instance = new OrderManager();
        }
        return instance;
    }

    public void SendPPCheckReq(string orderId)
    {
        PacketBuilder builder = new PacketBuilder();
        // Arguments are evaluated left to right, so the CG method writes the order id before
        // GetPacket copies the body.
        GMNetManager.Instance().SendData(builder.CGPPCheckReq(orderId), builder.GetPacket());
    }

    public void SendOrderReq(string orderId)
    {
        PacketBuilder builder = new PacketBuilder();
        GMNetManager.Instance().SendData(builder.CGOrderReq(orderId), builder.GetPacket());
    }
}
