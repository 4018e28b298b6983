using UnityEngine;

// A content of a panel, shown and hidden with its GameObject.
public class IContainer : MonoBehaviour
{
    public virtual void ShowContent()
    {
        gameObject.SetActiveRecursively(true);
    }

    public virtual void HideContent()
    {
        gameObject.SetActiveRecursively(false);
    }
}
