public class BATTLE_MSG
{
	public BATTLE_MSG()
	{
	}
}
