// Stand-in for the Unity player (not the engine): the player loop that runs the scene a frame at a time,
// UnitySendMessage as the phone SDKs' native side calls it, and AndroidJavaClass calling the plugin stand-ins.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class UnityPlayer
{
    private static readonly List<Tuple<MonoBehaviour, IEnumerator>> routines = new List<Tuple<MonoBehaviour, IEnumerator>>();

    // calls that method on the components of the live GameObject of that name
    public static void UnitySendMessage(string objectName, string methodName, string message)
    {
        GameObject target = GameObject.live.Find(go => go.name == objectName);
        if (target == null)
        {
            Debug.LogWarning("SendMessage: no GameObject " + objectName);
            return;
        }
        foreach (Component c in target.components.ToArray())
        {
            Call(c, methodName, message);
        }
    }

    // runs one frame: Start before a component's first Update, Update, then the coroutines that may go on
    public static void Frame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        List<MonoBehaviour> behaviours = GameObject.live.Where(go => go.activeInHierarchy)
            .SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
        foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
        {
            b.started = true;
            Call(b, "Start");
        }
        foreach (MonoBehaviour b in behaviours.Where(b => !b.destroyed))
        {
            Call(b, "Update");
        }
        foreach (Tuple<MonoBehaviour, IEnumerator> routine in routines.ToArray())
        {
            if (routine.Item1.destroyed)
            {
                routines.Remove(routine);
            }
            else if (IsOver(routine.Item2.Current))
            {
                Step(routine);
            }
        }
        Input.keysDown.Clear();
    }

    // the key is down in the next frame
    public static void KeyDown(KeyCode key)
    {
        Input.keysDown.Add(key);
    }

    // a new start of the player: no scene, no coroutines, no PlayerPrefs, no loaded assets, the clock at 0
    public static void Reset()
    {
        while (GameObject.live.Count > 0)
        {
            Transform root = GameObject.live[0].transform;
            while (root.parent != null)
            {
                root = root.parent;
            }
            UnityEngine.Object.Destroy(root.gameObject);
        }
        routines.Clear();
        PlayerPrefs.values.Clear();
        Resources.UnloadUnusedAssets();
        Time.time = 0;
    }

    internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        Tuple<MonoBehaviour, IEnumerator> entry = Tuple.Create(owner, routine);
        routines.Add(entry);
        Step(entry);
    }

    private static bool IsOver(object wait)
    {
        if (wait is WWW)
        {
            return ((WWW)wait).isDone;
        }
        return !(wait is WaitForSeconds) || Time.time >= ((WaitForSeconds)wait).until;
    }

    private static void Step(Tuple<MonoBehaviour, IEnumerator> routine)
    {
        bool goesOn = false;
        try
        {
            goesOn = routine.Item2.MoveNext();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
        if (!goesOn)
        {
            routines.Remove(routine);
        }
    }

    // calls a method of that name (public or not) that takes these arguments, as Unity's messages do
    internal static void Call(object target, string methodName, params object[] args)
    {
        MethodInfo method = null;
        for (Type t = target.GetType(); t != null && method == null; t = t.BaseType)
        {
            method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
        }
        try
        {
            if (method != null)
            {
                method.Invoke(target, args);
            }
        }
        catch (TargetInvocationException e)
        {
            Debug.LogError(e.InnerException);
        }
    }
}

namespace UnityEngine
{
    // the plugin's Java class is played by the stubs class named like its last segment
    public class AndroidJavaClass
    {
        private readonly Type plugin;

        public AndroidJavaClass(string className)
        {
            plugin = typeof(AndroidJavaClass).Assembly.GetType(className.Substring(className.LastIndexOf('.') + 1));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            plugin.GetMethod(methodName).Invoke(null, args);
        }
    }
}
