// The player's own role, as the game server's login answer gives it.
public class Hero
{
    private static Hero instance;
    public PlayerDisBaseInfo m_Info = new PlayerDisBaseInfo();

    public static Hero Instance()
    {
        if (instance == null)
        {
            instance = new Hero();
        }
        return instance;
    }

    public uint RoleId
    {
        get { return m_Info.dwRoleId; }
    }

    public uint GuildId
    {
        get { return m_Info.dwGuildId; }
    }
}
