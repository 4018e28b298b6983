public class MERCENARY_MSG
{
	public MERCENARY_MSG()
	{
	}
}
