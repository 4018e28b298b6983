/*
 * Keeps the received chat. Guild messages go in arrival order, trimmed to the newest 300. Private
 * messages go into one list per role id. A guild message is also pushed straight into the guild
 * chat view when that view is the message panel's current content.
 */
using System.Collections;

// The chat messages that have come: the guild's (at most 300) and each role's private ones.
public class NtfManager
{
    public const int MAX_GUILD_CHAT = 300;
    private static NtfManager instance;
    public ArrayList AllGuildChat = new ArrayList();
    public Hashtable AllPrivateChat = new Hashtable();

    public static NtfManager Instance()
    {
        if (instance == null)
        {
            instance = new NtfManager();
        }
        return instance;
    }

    public void AddGuildChat(ChatMsg msg, bool isSelf)
    {
        GuildChatNtf ntf = new GuildChatNtf();
        ntf.msg = msg;
        ntf.isSelf = isSelf;
        AllGuildChat.Add(ntf);
        // True on the add that brings the list to 300; later adds reach 301 and drop the oldest,
        // so the flag is false for them.
        bool isFirstTimeReachMax = AllGuildChat.Count == MAX_GUILD_CHAT;
        if (AllGuildChat.Count > MAX_GUILD_CHAT)
        {
            AllGuildChat.RemoveAt(0);
        }

        // into the guild chat when it is the shown content
        GuildChatContainer guildChat = MessagePanel.Instance() ? MessagePanel.Instance().nowContent as GuildChatContainer : null;
        if (guildChat)
        {
            guildChat.PushChat(msg, isSelf, isFirstTimeReachMax);
        }
    }

    public void AddPrivateChat(uint roleId, NTF_Chat ntf, bool isSelf)
    {
        if (!AllPrivateChat.ContainsKey(roleId))
        {
            // Keyed by boxed uint, so lookups must use a uint role id.
            AllPrivateChat[roleId] = new ArrayList();
        }
        ((ArrayList)AllPrivateChat[roleId]).Add(ntf);
    }
}
