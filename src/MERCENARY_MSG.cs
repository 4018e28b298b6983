/// <summary>
/// Message component of type MERCENARY_MSG; SetInfo stores only the send time and ignores obj.
/// </summary>
public class MERCENARY_MSG : IMessage
{
	public MERCENARY_MSG()
	{
	}

	public override void SetInfo(uint sendTime, object obj)
	{
		messageTime = (int)sendTime;
	}

	public override ENMessageType GetMsgType()
	{
		return ENMessageType.MERCENARY_MSG;
	}
}
