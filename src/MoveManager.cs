/*
 * Keeps the views opened over the screen on a stack, newest on top. Each is instantiated from a
 * prefab when pushed.
 */
using System.Collections.Generic;
using UnityEngine;

// The views opened over the screen, newest on top.
public class MoveManager
{
    private static MoveManager instance;
    private Stack<GameObject> showObjs = new Stack<GameObject>();

    public static MoveManager Instance()
    {
        if (instance == null)
        {
            instance = new MoveManager();
        }
        return instance;
    }

    // null for no prefab
    public GameObject PushShowObj(UIButton fromBtn, GameObject prefab)
    {
        if (prefab == null)
        {
            return null;
        }
        GameObject showObj = Object.Instantiate(prefab) as GameObject;
        // The stack holds the instance, not the prefab, so each push adds a new object even for
        // the same prefab.
        showObjs.Push(showObj);
        return showObj;
    }
}
