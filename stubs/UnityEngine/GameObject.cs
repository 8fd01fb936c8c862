// Stand-in for Unity (UnityEngine): GameObject with components, activation, tags and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool dontDestroy;
        internal bool asset;
        Transform tr;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false)
        {
            Engine.Wake(this);
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components)
            {
                AddRequired(t);
                AddComponentRaw(t);
            }
            Engine.Wake(this);
        }

        internal GameObject(string name, bool isAsset)
        {
            objName = name;
            asset = isAsset;
            tr = new Transform();
            tr.go = this;
            components.Add(tr);
            Engine.objects.Add(this);
        }

        public Transform transform { get { return tr; } }
        /// <summary>
        /// Any string is accepted here, and FindGameObjectWithTag gives null for an unknown tag.
        /// Unity raises an error for a tag that is not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored here. Unity only accepts layers 0 to 31 and logs an error otherwise.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return activeSelfFlag; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = tr; (object)t != null; t = t.parentT)
                {
                    if (!t.go.activeSelfFlag)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        internal bool IsAsset { get { return tr.root.go.asset; } }
        internal bool InScene { get { return !destroyed && !IsAsset; } }

        public void SetActive(bool value)
        {
            if (value == activeSelfFlag)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            if (!value && was && !IsAsset)
            {
                Engine.Sleep(this);
            }
            if (value && activeInHierarchy)
            {
                Engine.Wake(this);
            }
        }

        internal Component AddComponentRaw(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (!type.IsInstanceOfType(tr))
                {
                    var nt = (Transform)Activator.CreateInstance(type, true);
                    nt.go = this;
                    nt.TakeOver(tr);
                    tr.destroyed = true;
                    components[0] = nt;
                    tr = nt;
                }
                return tr;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            return c;
        }

        void AddRequired(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in r.types)
                {
                    if ((object)GetComponent(t) == null)
                    {
                        AddComponent(t);
                    }
                }
            }
        }

        /// <summary>
        /// DisallowMultipleComponent is not checked here, so a second copy of such a component is
        /// always added. Unity refuses to add it.
        /// </summary>
        public Component AddComponent(Type type)
        {
            AddRequired(type);
            Component c = AddComponentRaw(type);
            if (!(c is Transform))
            {
                FillSerialized(c, 0);
                Engine.WakeComponent(c);
            }
            return c;
        }

        // Unity's serializer gives a new component's serialized fields their empty values: strings "",
        // lists and arrays empty, [Serializable] classes new (up to a depth of 7).
        static void FillSerialized(object o, int depth)
        {
            for (Type t = o.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (f.GetValue(o) != null || f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)))
                    {
                        continue;
                    }
                    object v = null;
                    if (ft == typeof(string))
                    {
                        v = "";
                    }
                    else if (ft.IsArray && ft.GetArrayRank() == 1)
                    {
                        v = Array.CreateInstance(ft.GetElementType(), 0);
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        v = Activator.CreateInstance(ft);
                    }
                    else if (depth < 7 && ft.IsClass && !ft.IsAbstract && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        v = Activator.CreateInstance(ft);
                        FillSerialized(v, depth + 1);
                    }
                    if (v != null)
                    {
                        f.SetValue(o, v);
                    }
                }
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return null;
            }
            return Descendants(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => (object)c != null);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return new Component[0];
            }
            return Descendants(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = tr; (object)t != null; t = t.parentT)
            {
                Component c = t.go.activeInHierarchy ? t.go.GetComponent(type) : null;
                if ((object)c != null)
                {
                    return c;
                }
            }
            return null;
        }

        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            yield return this;
            foreach (Transform c in tr.children.ToArray())
            {
                if (includeInactive || c.go.activeSelfFlag)
                {
                    foreach (GameObject g in c.go.Descendants(includeInactive))
                    {
                        yield return g;
                    }
                }
            }
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Engine.Deliver(new[] { this }, methodName, value, options);
        }

        public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            var list = new List<GameObject>();
            for (Transform t = tr; (object)t != null; t = t.parentT)
            {
                list.Add(t.go);
            }
            Engine.Deliver(list.ToArray(), methodName, value, options);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject g in Engine.ActiveSceneObjects())
                {
                    if ((object)g.tr.parentT == null && g.objName == parts[0])
                    {
                        Transform t = parts.Length > 1 ? g.tr.Find(parts[1]) : g.tr;
                        if ((object)t != null && t.go.activeInHierarchy)
                        {
                            return t.go;
                        }
                    }
                }
                return null;
            }
            return Engine.ActiveSceneObjects().FirstOrDefault(g => g.objName == name);
        }

        public static GameObject FindGameObjectWithTag(string tag) { return Engine.ActiveSceneObjects().FirstOrDefault(g => g.tag == tag); }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }
}
