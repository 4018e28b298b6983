// Stand-in for the iTween animation library (not the library): a tween is a component while it plays.
using UnityEngine;

public class iTween : MonoBehaviour
{
}

public class iTweenEvent : MonoBehaviour
{
    public void Play()
    {
        gameObject.AddComponent<iTween>();
    }
}
