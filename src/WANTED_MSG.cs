public class WANTED_MSG
{
	public WANTED_MSG()
	{
	}
}
