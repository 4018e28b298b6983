/*
 * Appends each private message as a "message" element, with time and flag attributes and the text
 * as content, to the XML file named for the other role. The file lives under the current server id
 * and the hero's role id. It is loaded when present, started as an empty "messages" root
 * otherwise, and saved again after every message.
 */
using System.IO;
using System.Xml.Linq;

// The hero's private messages, a file for each role (Chat/<roleId>.xml in the hero's data folder).
public class ChatSaveFile
{
    private static ChatSaveFile instance;

    public static ChatSaveFile Instance()
    {
        if (instance == null)
        {
            instance = new ChatSaveFile();
        }
        return instance;
    }

    public void CreateDirectMessageXml(uint roleId, string text, uint sendTime, int flag)
    {
        // The path depends on Hero's role id, so messages go into the folder of whichever role the
        // login answer last set.
        string folder = Utility.GetDataPath() + StoredData.Instance().NowServerId + "/" + Hero.Instance().RoleId + "/Chat";
        Directory.CreateDirectory(folder);
        string file = folder + "/" + roleId + ".xml";
        XElement root = File.Exists(file) ? XElement.Load(file) : new XElement("messages");
        root.Add(new XElement("message", new XAttribute("time", sendTime), new XAttribute("flag", flag), text));
        root.Save(file);
    }
}
