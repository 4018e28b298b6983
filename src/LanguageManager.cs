using System.Collections;
using UnityEngine;

// The texts of the game by string id, from Resources/Language/Strings.txt (id=text lines).
public class LanguageManager
{
    private static LanguageManager instance;
    private Hashtable strings = Utility.ReadKeyValues("Language/Strings");

    public static LanguageManager Instance()
    {
        if (instance == null)
        {
            instance = new LanguageManager();
        }
        return instance;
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
