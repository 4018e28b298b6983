using System.Collections;
using UnityEngine;

// The texts of the game by string id, from Resources/Language/Strings.txt (id=text lines).
public class LanguageManager
{
    private static LanguageManager instance;
    private Hashtable strings = new Hashtable();

    public static LanguageManager Instance()
    {
        if (instance == null)
        {
            instance = new LanguageManager();
        }
        return instance;
    }

    private LanguageManager()
    {
        TextAsset text = Resources.Load("Language/Strings") as TextAsset;
        foreach (string line in text.text.Split('\n'))
        {
            int equals = line.IndexOf('=');
            if (equals > 0)
            {
                strings[line.Substring(0, equals)] = line.Substring(equals + 1).TrimEnd('\r');
            }
        }
    }

    public void SetSpriteText(SpriteText spriteText, string text)
    {
        spriteText.Text = text;
    }

    // an unknown id shows the id; with arguments, the text is a format
    public void SetSpriteTextWithStringId(SpriteText spriteText, string stringId, params object[] args)
    {
        string text = strings.ContainsKey(stringId) ? (string)strings[stringId] : stringId;
        SetSpriteText(spriteText, args == null || args.Length == 0 ? text : string.Format(text, args));
    }
}
