/*
 * Reuses GameObjects made from prefab resources: FetchObj pops a live pooled instance for a path
 * or instantiates one and records its path, and RemoveItemFromScrollList detaches, deactivates and
 * pushes a list item onto the stack for that recorded path, so it needs an object that FetchObj
 * created.
 */
using System.Collections.Generic;
using UnityEngine;

// Keeps the instances of prefabs that are let go, to use them again.
public class PoolManager
{
    private static PoolManager instance;
    private Dictionary<GameObject, string> prefabOf = new Dictionary<GameObject, string>();
    private Dictionary<string, Stack<GameObject>> released = new Dictionary<string, Stack<GameObject>>();

    public static PoolManager Instance()
    {
        if (instance == null)
        {
            instance = new PoolManager();
        }
        return instance;
    }

    public GameObject FetchObj(string prefabPath)
    {
        Stack<GameObject> pool;
        if (released.TryGetValue(prefabPath, out pool))
        {
            while (pool.Count > 0)
            {
                GameObject obj = pool.Pop();
                // A pooled object destroyed meanwhile tests false and is dropped; the loop goes on
                // to the next one on the stack.
                if (obj)
                {
                    obj.SetActiveRecursively(true);
                    return obj;
                }
            }
        }
        GameObject newObj = Object.Instantiate(Resources.Load(prefabPath)) as GameObject;
        prefabOf[newObj] = prefabPath;
        return newObj;
    }

    public void RemoveItemFromScrollList(UIScrollList list, int index)
    {
        GameObject obj = list.GetItem(index).gameObject;
        // false keeps the GameObject alive so it can be pooled instead of destroyed.
        list.RemoveItem(index, false);
        obj.transform.parent = null;
        obj.SetActiveRecursively(false);
        if (!released.ContainsKey(prefabOf[obj]))
        {
            released[prefabOf[obj]] = new Stack<GameObject>();
        }
        released[prefabOf[obj]].Push(obj);
    }

    public void ClearScrollList(UIScrollList list)
    {
        while (list.Count > 0)
        {
            // Index 0 each time; every call lowers Count by one until the list is empty.
            RemoveItemFromScrollList(list, 0);
        }
    }
}
