/// <summary>
/// Message component of type FRIEND_MSG; SetInfo stores only the send time and ignores obj.
/// </summary>
public class FRIEND_MSG : IMessage
{
	public FRIEND_MSG()
	{
	}

	public override void SetInfo(uint sendTime, object obj)
	{
		messageTime = (int)sendTime;
	}

	public override ENMessageType GetMsgType()
	{
		return ENMessageType.FRIEND_MSG;
	}
}
