using System.Collections.Generic;

// A cache of what the game server tells by key: a miss asks it once, and every waiting callback gets the answer.
public class InfoCache<T> where T : class
{
    private Dictionary<ulong, T> cache = new Dictionary<ulong, T>();
    private Dictionary<ulong, List<System.Action<T>>> waiting = new Dictionary<ulong, List<System.Action<T>>>();

    // true when the server must be asked
    protected bool Get(ulong key, System.Action<T> callback)
    {
        T info;
        if (cache.TryGetValue(key, out info))
        {
            callback(info);
            return false;
        }
        bool asked = waiting.ContainsKey(key);
        if (!asked)
        {
            waiting[key] = new List<System.Action<T>>();
        }
        waiting[key].Add(callback);
        return !asked;
    }

    protected void Recv(ulong key, T info)
    {
        cache[key] = info;
        List<System.Action<T>> callbacks;
        if (waiting.TryGetValue(key, out callbacks))
        {
            waiting.Remove(key);
            foreach (System.Action<T> callback in callbacks)
            {
                callback(info);
            }
        }
    }
}
