// The private chat view; the voice code makes one as it sends a private voice.
public class PrivateChatPanel
{
}
