// Stand-in for the Unity engine's object model (not the engine): objects, components and their hierarchy,
// just the members that the game's scripts call. The player loop is in UnityPlayer.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// Unlike Unity, this stub takes only a GameObject, keeps the name without "(Clone)", and
        /// gives copies fresh components of the prefab's listed types instead of copies of the
        /// original's.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            return ((GameObject)original).Instantiate();
        }

        /// <summary>
        /// Destruction happens at once here, with OnDestroy called inside this call; Unity waits
        /// until the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                UnityPlayer.Call(c, "OnDestroy");
                return;
            }
            GameObject go = (GameObject)obj;
            go.transform.parent = null;
            go.DestroyTree();
        }

        /// <summary>
        /// Does nothing in this stub; Unity keeps the object through scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return obj != null;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        // a prefab (a template, not in the scene) keeps the types of its components instead
        internal List<Type> prefabTypes;
        public Transform transform;
        public bool active = true;

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            if (inScene)
            {
                live.Add(this);
            }
            else
            {
                prefabTypes = new List<Type>();
            }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        internal bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActiveRecursively(bool state)
        {
            active = state;
            foreach (Transform child in transform.children)
            {
                child.gameObject.SetActiveRecursively(state);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            UnityPlayer.Call(c, "Awake");
            return c;
        }

        /// <summary>
        /// The Transform is not in the components list, so GetComponent&lt;Transform&gt;() gives
        /// null here, unlike Unity.
        /// </summary>
        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>() where T : class
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        /// <summary>
        /// Inactive children count here, unlike Unity's overload without includeInactive.
        /// </summary>
        public T[] GetComponentsInChildren<T>() where T : class
        {
            return Tree().SelectMany(go => go.components.OfType<T>()).ToArray();
        }

        internal IEnumerable<GameObject> Tree()
        {
            return new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));
        }

        internal GameObject Instantiate()
        {
            List<GameObject> copies = new List<GameObject>();
            GameObject copy = Copy(null, copies);
            foreach (GameObject go in copies)
            {
                foreach (Type type in go.prefabTypes)
                {
                    go.AddComponent(type);
                }
                go.prefabTypes = null;
            }
            return copy;
        }

        private GameObject Copy(Transform parent, List<GameObject> copies)
        {
            GameObject go = new GameObject(name);
            go.prefabTypes = prefabTypes;
            go.transform.parent = parent;
            copies.Add(go);
            foreach (Transform child in transform.children)
            {
                child.gameObject.Copy(go.transform, copies);
            }
            return go;
        }

        internal void DestroyTree()
        {
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.DestroyTree();
            }
            destroyed = true;
            live.Remove(this);
            foreach (Component c in components.ToArray())
            {
                c.destroyed = true;
                UnityPlayer.Call(c, "OnDestroy");
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            UnityPlayer.StartCoroutine(this, routine);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
            }
        }

        /// <summary>
        /// Only a direct child's exact name matches; Unity's Find also takes a path with slashes.
        /// </summary>
        public Transform Find(string childName)
        {
            return children.Find(c => c.gameObject.name == childName);
        }

        public void SetSiblingIndex(int index)
        {
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(index, this);
        }
    }
}
