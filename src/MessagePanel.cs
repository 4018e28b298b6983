/*
 * The message panel holds the content currently shown. On Start, the guild chat tab is wired by
 * method name to GuildChatContainer's ShowContent. OnClickGuildChat hides any other content and
 * records the guild chat as current, which NtfManager checks before pushing new guild messages.
 */
using UnityEngine;

// The message panel: its tab shows the guild chat.
public class MessagePanel : MonoBehaviour
{
    private static MessagePanel instance;
    public IContainer nowContent;

    private void Awake()
    {
        instance = this;
    }

    public static MessagePanel Instance()
    {
        return instance;
    }

    private void Start()
    {
        UIButton guildChatTab = gameObject.GetComponent<SpriteLink>().GetButton("guildChatTab");
        guildChatTab.scriptWithMethodToInvoke = GuildChatContainer.Instance();
        guildChatTab.methodToInvoke = "ShowContent";
    }

    public void OnClickGuildChat()
    {
        IContainer guildChat = GuildChatContainer.Instance();
        // Unity's bool test is false for a null or destroyed content, so nothing is hidden then.
        if (nowContent && nowContent != guildChat)
        {
            nowContent.HideContent();
        }
        nowContent = guildChat;
    }
}
