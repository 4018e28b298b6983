public class GIFT_MSG
{
	public GIFT_MSG()
	{
	}
}
