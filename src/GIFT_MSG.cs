/// <summary>
/// Message component of type GIFT_MSG; SetInfo stores only the send time and ignores obj.
/// </summary>
public class GIFT_MSG : IMessage
{
	public GIFT_MSG()
	{
	}

	public override void SetInfo(uint sendTime, object obj)
	{
		messageTime = (int)sendTime;
	}

	public override ENMessageType GetMsgType()
	{
		return ENMessageType.GIFT_MSG;
	}
}
