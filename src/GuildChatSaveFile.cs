/*
 * Records which guild voice files the hero has played. Each call reloads GuildChat.xml from disk,
 * or starts from an empty "voices" root. GetStateOfVoice answers "1" when any "voice" element
 * names the file. ChangeStateOfVoice appends such an element and saves the file.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;

// Which guild voices the hero has played ("1") or not ("0"), kept in GuildChat.xml in the hero's data folder.
public class GuildChatSaveFile
{
    private static GuildChatSaveFile instance;

    public static GuildChatSaveFile Instance()
    {
        if (instance == null)
        {
            instance = new GuildChatSaveFile();
        }
        return instance;
    }

    public string GetStateOfVoice(string amrFile)
    {
        // Only the presence of a matching element counts; its state attribute is not read.
        return Load(FilePath()).Elements("voice").Any(v => (string)v.Attribute("file") == amrFile) ? "1" : "0";
    }

    public void ChangeStateOfVoice(string amrFile)
    {
        string file = FilePath();
        XElement root = Load(file);
        root.Add(new XElement("voice", new XAttribute("file", amrFile), new XAttribute("state", "1")));
        root.Save(file);
    }

    private static XElement Load(string file)
    {
        return File.Exists(file) ? XElement.Load(file) : new XElement("voices");
    }

    private static string FilePath()
    {
        string folder = Utility.GetDataPath() + StoredData.Instance().NowServerId + "/" + Hero.Instance().RoleId;
        // The folder is created even when only reading, so Load and Save always have it.
        Directory.CreateDirectory(folder);
        return folder + "/GuildChat.xml";
    }
}
