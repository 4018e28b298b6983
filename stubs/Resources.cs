// Stand-in for Unity's Resources (not the engine): assets are files under Resources/ beside the program.
// <path>.prefab is a view in a plain format: a GameObject a line, its name then its component type names,
// a child indented one tab deeper than its parent; <path>.txt is a TextAsset, <path>.png a Texture2D.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            Object asset;
            if (!loaded.TryGetValue(path, out asset))
            {
                loaded[path] = asset = Read(Path.Combine(AppContext.BaseDirectory, "Resources", path));
            }
            return asset;
        }

        public static void UnloadUnusedAssets()
        {
            loaded.Clear();
        }

        private static Object Read(string file)
        {
            if (File.Exists(file + ".prefab"))
            {
                return ReadPrefab(File.ReadAllLines(file + ".prefab"));
            }
            if (File.Exists(file + ".txt"))
            {
                return new TextAsset { text = File.ReadAllText(file + ".txt") };
            }
            if (File.Exists(file + ".png"))
            {
                return new Texture2D { name = Path.GetFileName(file) };
            }
            return null;
        }

        private static GameObject ReadPrefab(string[] lines)
        {
            List<GameObject> parents = new List<GameObject>();
            foreach (string line in lines.Where(l => l.Trim().Length > 0))
            {
                int depth = line.Length - line.TrimStart('\t').Length;
                string[] words = line.Trim().Split(' ');
                GameObject go = new GameObject(words[0], false);
                go.prefabTypes.AddRange(words.Skip(1).Select(FindType));
                parents.RemoveRange(depth, parents.Count - depth);
                go.transform.parent = depth > 0 ? parents[depth - 1].transform : null;
                parents.Add(go);
            }
            return parents[0];
        }

        private static Type FindType(string typeName)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).First(t => t != null);
        }
    }
}
