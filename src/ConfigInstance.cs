/*
 * Loads two text assets the first time Instance is called. The filter words are kept as trimmed,
 * non-blank lines. Each gem id line becomes an SGemInfo that carries only that id and is stored
 * under it.
 */
using System.Collections;
using UnityEngine;

// The game's data tables: the words that chat filters, and the gems (products) by id.
public class ConfigInstance
{
    private static ConfigInstance instance;
    public ArrayList AllFilterItems = new ArrayList();
    private Hashtable gemTemplates = new Hashtable();

    public static ConfigInstance Instance()
    {
        if (instance == null)
        {
            instance = new ConfigInstance();
        }
        return instance;
    }

    private ConfigInstance()
    {
        AllFilterItems.AddRange(Lines("Config/FilterWords"));
        foreach (string id in Lines("Config/GemTemplate"))
        {
            FxGame.SGemInfo gem = new FxGame.SGemInfo();
            // A line that is not an unsigned number makes uint.Parse throw, and the constructor
            // fails with it.
            gem.dwId = uint.Parse(id);
            gemTemplates[gem.dwId] = gem;
        }
    }

    // null when unknown
    public FxGame.SGemInfo GetGemTemplate(uint id)
    {
        // The Hashtable is keyed by boxed uint values, so only a uint id finds an entry; a missing
        // key yields null.
        return gemTemplates[id] as FxGame.SGemInfo;
    }

    private static ArrayList Lines(string path)
    {
        ArrayList lines = new ArrayList();
        // Splits on '\n' only; the Trim below also strips a trailing '\r' from CRLF files.
        foreach (string line in ((TextAsset)Resources.Load(path)).text.Split('\n'))
        {
            if (line.Trim().Length > 0)
            {
                lines.Add(line.Trim());
            }
        }
        return lines;
    }
}
