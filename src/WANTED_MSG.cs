/// <summary>
/// Message component of type WANTED_MSG; SetInfo stores only the send time and ignores obj.
/// </summary>
public class WANTED_MSG : IMessage
{
	public WANTED_MSG()
	{
	}

	public override void SetInfo(uint sendTime, object obj)
	{
		messageTime = (int)sendTime;
	}

	public override ENMessageType GetMsgType()
	{
		return ENMessageType.WANTED_MSG;
	}
}
