/// <summary>
/// Message component of type BATTLE_MSG; SetInfo stores only the send time and ignores obj.
/// </summary>
public class BATTLE_MSG : IMessage
{
	public BATTLE_MSG()
	{
	}

	public override void SetInfo(uint sendTime, object obj)
	{
		messageTime = (int)sendTime;
	}

	public override ENMessageType GetMsgType()
	{
		return ENMessageType.BATTLE_MSG;
	}
}
