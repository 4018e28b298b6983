/*
 * Each getter is the generic lookup fixed to one EZGUI control type, searching this GameObject and
 * its children.
 */
using UnityEngine;

// Finds the controls of a view by the names of their GameObjects.
public class SpriteLink : MonoBehaviour
{
    public UIScrollList GetScroll(string name)
    {
        return Get<UIScrollList>(name);
    }

    public UITextField GetTextField(string name)
    {
        return Get<UITextField>(name);
    }

    public SpriteText GetSpriteText(string name)
    {
        return Get<SpriteText>(name);
    }

    public UIButton GetButton(string name)
    {
        return Get<UIButton>(name);
    }

    public PackedSprite GetPackedSprite(string name)
    {
        return Get<PackedSprite>(name);
    }

    private T Get<T>(string name) where T : Component
    {
        // GetComponentsInChildren skips inactive objects by default; with duplicate names the
        // first one found wins, and no match returns null.
        foreach (T component in gameObject.GetComponentsInChildren<T>())
        {
            if (component.gameObject.name == name)
            {
                return component;
            }
        }
        return null;
    }
}
