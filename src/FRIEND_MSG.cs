public class FRIEND_MSG
{
	public FRIEND_MSG()
	{
	}
}
