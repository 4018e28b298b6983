// The host's part, as Unity and the phone play it: the scene, frames in real time, and the phone SDKs' messages,
// taps, typing and keys read from standard input. Usage: Example [EN_PLATFORM member]
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Host
{
    public static void Main(string[] args)
    {
        // Set by Application.quitting, so a "quit" command ends the frame loop after the current
        // batch of commands.
        bool quit = false;
        Application.quitting += () => quit = true;
        BuildScene(Path.Combine(Environment.CurrentDirectory, "data"), args.Length > 0 ? args[0] : null);
        // Filled by the reader thread and drained by the frame loop, so a slow or blocking
        // ReadLine never stalls frames.
        BlockingCollection<string> lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Add(line);
            }
            // When standard input ends, a final "quit" is queued, so piping a script in ends the
            // run once its lines are done.
            lines.Add("quit");
        }) { IsBackground = true }.Start();
        Stopwatch clock = Stopwatch.StartNew();
        double last = 0;
        while (!quit)
        {
            string line;
            // All commands queued since the last frame run before the next frame; "quit" stops the
            // draining at once, so lines after it are skipped.
            while (!quit && lines.TryTake(out line))
            {
                try
                {
                    // Only "show" returns text; the other commands return "" and print nothing.
                    Console.Write(Command(line));
                }
                catch (Exception e)
                {
                    // A failing command, such as a missing word, a bad number or no matching
                    // control, is reported and the loop goes on.
                    Console.WriteLine("cannot: " + line + ": " + e.Message);
                }
            }
            Thread.Sleep(20);
            // Each frame gets the real seconds since the previous one, for example 0.021 when the
            // sleep and the commands took 21 ms.
            double now = clock.Elapsed.TotalSeconds;
            UnityPlayer.Frame((float)(now - last));
            last = now;
        }
    }

    // the phone's platform and data folder, then the scene: NdInterface, the net managers, the message panel
    public static void BuildScene(string dataFolder, string platform)
    {
        // Set before any component is made, so the platform checks in NativeInterface take the
        // Android branch.
        Application.platform = RuntimePlatform.Android;
        Application.persistentDataPath = dataFolder;
        if (platform != null)
        {
            // The name must match an EN_PLATFORM member exactly, or Enum.Parse throws and the
            // scene is not built.
            Consts.PLATFORM = Enum.Parse<EN_PLATFORM>(platform);
        }
        new GameObject("NdInterface").AddComponent<NdInterface>();
        GameObject net = new GameObject("NetManager");
        net.AddComponent<LGNetManager>();
        net.AddComponent<GMNetManager>();
        UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/MessagePanel"));
    }

    public static string Command(string line)
    {
        // At most three parts, so the last keeps its spaces: "type nameField hello world" gives
        // "type", "nameField" and "hello world".
        string[] words = line.Trim().Split(' ', 3);
        string rest = words.Length > 2 ? words[2] : "";
        switch (words[0])
        {
            case "tap":
                // With no count the first match is tapped; "tap okBtn 2" taps the second visible
                // okBtn.
                Find<UIButton>(words[1], rest == "" ? 1 : int.Parse(rest)).Tap();
                break;
            case "type":
                Find<UITextField>(words[1], 1).Text = rest;
                break;
            case "scroll":
                // Takes the first visible scroll list of any name, so the value goes to whichever
                // list comes first in tree order.
                Find<UIScrollList>(null, 1).ScrollPosition = float.Parse(words[1]);
                break;
            case "key":
                UnityPlayer.KeyDown(Enum.Parse<KeyCode>(words[1]));
                break;
            case "open":
                UnityEngine.Object.Instantiate(Resources.Load(words[1]));
                break;
            case "show":
                StringBuilder screen = new StringBuilder();
                foreach (GameObject go in Roots().Where(Visible))
                {
                    Show(go, "", screen);
                }
                return screen.ToString();
            case "quit":
                Application.Quit();
                break;
            default:
                // Any other first word is a GameObject name, then a method and its argument, as
                // the phone SDKs deliver them; for example "NdInterface OnLogin abc".
                UnityPlayer.UnitySendMessage(words[0], words[1], rest);
                break;
        }
        return "";
    }

    // the n-th (from 1) visible component of that type on a GameObject of that name (any name for null)
    public static T Find<T>(string name, int n) where T : class
    {
        // Searches each root's tree in order; ElementAt throws when fewer than n match, and Main
        // reports that line as "cannot".
        return Roots().SelectMany(go => go.Tree()).Where(go => (name == null || go.name == name) && Visible(go))
            .Select(go => go.GetComponent<T>()).Where(c => c != null).ElementAt(n - 1);
    }

    private static GameObject[] Roots()
    {
        return GameObject.live.Where(go => go.transform.parent == null).ToArray();
    }

    // active, and not scaled to nothing, as far up as its root
    private static bool Visible(GameObject go)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            // A zero x scale counts as hidden, as does an inactive object anywhere up to the root.
            if (!t.gameObject.active || t.localScale.x == 0)
            {
                return false;
            }
        }
        return true;
    }

    private static void Show(GameObject go, string indent, StringBuilder screen)
    {
        screen.Append(indent + go.name);
        SpriteText text = go.GetComponent<SpriteText>();
        UITextField field = go.GetComponent<UITextField>();
        // A text field's text is shown in preference to a SpriteText on the same object.
        screen.AppendLine(field != null ? ": " + field.Text : text != null ? ": " + text.Text : "");
        // Hidden children are skipped together with everything under them.
        foreach (Transform child in go.transform.children.Where(c => Visible(c.gameObject)))
        {
            Show(child.gameObject, indent + "  ", screen);
        }
    }
}
