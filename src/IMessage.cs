/*
 * Base for message components: each subclass reports its ENMessageType and stores a send time, and
 * its display object is fetched from the pool once and then reused.
 */
using UnityEngine;

public abstract class IMessage : MonoBehaviour
{
    public GameObject myShowObj = null;
    /// <summary>
    /// Fetches from the pool only on the first call; later calls return the cached object, whatever
    /// prefabPath is passed.
    /// </summary>
    public virtual GameObject CreateShowObj(string prefabPath)
    {
        if( myShowObj == null )
        {
            myShowObj = PoolManager.Instance().FetchObj( prefabPath );
        }
        return myShowObj;
    }

    private int time;
    public int messageTime
    {
        set
        {
            this.time = value;
        }
        get
        {
            return this.time;
        }
    }
    public GameObject ShowObj
    {
        get
        {
            return this.myShowObj;
        }
    }

    public abstract void SetInfo(uint sendTime, object obj);

    /// <summary>
    /// Creates a new GameObject named after T and attaches a T to it.
    /// </summary>
    public static IMessage CreateNewMsg<T>() where T : IMessage
    {
        GameObject go = new GameObject(typeof(T).ToString());
        T component = go.AddComponent<T>();
        return component;
    }
    public abstract ENMessageType GetMsgType();
}
