// Stand-in for the EZGUI UI kit (not the kit): the controls' state and events that the game's scripts use.
// UIButton.Tap is the host's tap on a button.
using System.Collections.Generic;
using UnityEngine;

public interface IUIObject
{
}

public delegate void EZValueChangedDelegate(IUIObject obj);

public class UIButton : MonoBehaviour, IUIObject
{
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke = "";
    public object Data;
    public bool controlIsEnabled = true;
    private EZValueChangedDelegate valueChanged;

    public void SetValueChangedDelegate(EZValueChangedDelegate del)
    {
        valueChanged = del;
    }

    public void Tap()
    {
        if (!controlIsEnabled)
        {
            return;
        }
        if (valueChanged != null)
        {
            valueChanged(this);
        }
        if (scriptWithMethodToInvoke)
        {
            UnityPlayer.Call(scriptWithMethodToInvoke, methodToInvoke);
        }
    }
}

public class UIListItemContainer : MonoBehaviour
{
}

public class UIScrollList : MonoBehaviour, IUIObject
{
    private readonly List<UIListItemContainer> items = new List<UIListItemContainer>();
    private EZValueChangedDelegate scrollPositionChanged;
    private float scrollPosition;

    public int Count
    {
        get { return items.Count; }
    }

    public float ScrollPosition
    {
        get { return scrollPosition; }
        set
        {
            scrollPosition = value;
            if (scrollPositionChanged != null)
            {
                scrollPositionChanged(this);
            }
        }
    }

    public void SetScrollPositionDelegate(EZValueChangedDelegate del)
    {
        scrollPositionChanged = del;
    }

    public void InsertItem(UIListItemContainer item, int position)
    {
        items.Insert(position, item);
        item.transform.parent = transform;
        item.transform.SetSiblingIndex(position);
    }

    public void RemoveItem(int index, bool destroy)
    {
        UIListItemContainer item = items[index];
        items.RemoveAt(index);
        if (destroy)
        {
            Destroy(item.gameObject);
        }
    }

    public UIListItemContainer GetItem(int index)
    {
        return items[index];
    }

    /// <summary>
    /// Empty in this stub, so the scroll position stays, while EZGUI's list scrolls to bring the
    /// item into view.
    /// </summary>
    public void ScrollToItem(int index, float scrollTime)
    {
    }
}

public class UITextField : MonoBehaviour, IUIObject
{
    public string Text = "";
}

public class SpriteText : MonoBehaviour
{
    public string Text = "";
}

public class PackedSprite : MonoBehaviour
{
    public Color Color;
    public int frame;
    public Material material;

    /// <summary>
    /// PlayAnim, PauseAnim and SetUVs do nothing in this stub, unlike EZGUI's PackedSprite, which
    /// animates and changes its UVs.
    /// </summary>
    public void PlayAnim(int index)
    {
    }

    public void PauseAnim()
    {
    }

    public void SetCurFrame(int index)
    {
        frame = index;
    }

    public void SetMaterial(Material mat)
    {
        material = mat;
    }

    public void SetUVs(Rect uv)
    {
    }
}
