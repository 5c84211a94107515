// Stand-in for the Unity engine: GameObject (components, activity, layer, Find, SendMessage).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeValue = true;
        internal bool template;     // root of a loaded prefab: outside the scene, never live
        internal bool keepOnLoad;   // DontDestroyOnLoad
        internal long id;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool isTemplate)
        {
            this.name = name;
            template = isTemplate;
            // Every object built here gets a RectTransform as its transform, whereas Unity gives a
            // plain Transform to an object made with new GameObject; code that checks the
            // transform's type sees the difference.
            var t = new RectTransform { go = this };
            components.Add(t);
            Engine.Register(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is stored here, while Unity rejects a layer outside 0 to 31 with an error and
        /// keeps the old one.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => activeValue;
        // Unity's old name: reads activeInHierarchy, sets like SetActive.
        public bool active { get => activeInHierarchy; set => SetActive(value); }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentT)
                    if (!t.go.activeValue) return false;
                return true;
            }
        }
        // Active, in the scene (not a prefab template) and not destroyed: gets lifecycle messages.
        internal bool IsLive
        {
            get
            {
                if (destroyed) return false;
                Transform t = transform;
                while (true)
                {
                    if (!t.go.activeValue) return false;
                    if (t.parentT == null) return !t.go.template;
                    t = t.parentT;
                }
            }
        }

        public void SetActive(bool value)
        {
            if (activeValue == value) return;
            activeValue = value;
            Engine.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            foreach (RequireComponent rc in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Engine.RefreshComponent(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (c is T t && !c.destroyed) list.Add(t);
            foreach (Transform child in go.transform.children)
                Collect(child.go, includeInactive, list);
        }

        // Calls the named method (any access level, 0 or 1 parameter) on every script of this object.
        public void SendMessage(string methodName, object value = null)
        {
            bool found = false;
            foreach (Component c in components.ToArray())
            {
                if (c.destroyed) continue;
                MethodInfo m = Engine.FindMethod(c.GetType(), methodName);
                if (m == null) continue;
                found = true;
                Engine.Call(c, m, value);
            }
            if (!found) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        // An active object by name, or by path when the name holds '/'.
        public static GameObject Find(string name) => Engine.Find(name);
    }
}
