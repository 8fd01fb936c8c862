// Stand-in for Unity (UnityEngine): Object with fake null, Destroy, Instantiate (deep clone) and FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id = --nextId;
        internal bool destroyed;
        internal bool destroyPending;
        internal string objName = "";

        public string name
        {
            get { return this is Component c && (object)c.go != null ? c.go.objName : objName; }
            set { if (this is Component c && (object)c.go != null) c.go.objName = value; else objName = value; }
        }

        public int GetInstanceID() { return id; }
        public override int GetHashCode() { return id; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.destroyed;
            bool bn = (object)b == null || b.destroyed;
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (obj != null)
            {
                Engine.QueueDestroy(obj, t);
            }
        }

        public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        /// <summary>
        /// For a child object this stub marks its whole root hierarchy as kept, unlike Unity, which
        /// accepts only root objects and otherwise logs a warning and keeps nothing.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.go;
            if ((object)g != null)
            {
                g.transform.root.gameObject.dontDestroy = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, true, (position, rotation)); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return Engine.SceneObjects(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.SceneObjects(typeof(T)).Cast<T>().ToArray(); }

        static Object Clone(Object original, Transform parent, bool worldStays, (Vector3 p, Quaternion r)? pose)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject ?? (original as Component)?.go;
            if ((object)src == null)
            {
                // Objects other than GameObjects and components get a shallow copy, so reference
                // fields, such as a Material's color and float tables, stay shared with the
                // original, unlike Unity, which gives the copy its own data.
                Object copy = (Object)original.MemberwiseClone();
                copy.objName = original.name + "(Clone)";
                copy.id = --nextId;
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(src, map);
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, pair.Value, c.GetType(), map);
                }
            }
            root.objName = src.objName + "(Clone)";
            Transform t = root.transform;
            t.SetParent(parent, false);
            if (pose.HasValue)
            {
                t.position = pose.Value.p;
                t.rotation = pose.Value.r;
            }
            else if ((object)parent == null || worldStays)
            {
                t.position = src.transform.position;
                t.rotation = src.transform.rotation;
            }
            Engine.Wake(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.objName, false);
            g.tag = src.tag;
            g.layer = src.layer;
            g.activeSelfFlag = src.activeSelfFlag;
            map[src] = g;
            Transform st = src.transform;
            if (st is RectTransform)
            {
                g.AddComponentRaw(typeof(RectTransform));
                CopyFields(st, g.transform, typeof(RectTransform), map);
            }
            Transform gt = g.transform;
            map[st] = gt;
            gt.localPos = st.localPos;
            gt.localRot = st.localRot;
            gt.localScl = st.localScl;
            foreach (Component c in src.components)
            {
                if (!(c is Transform))
                {
                    map[c] = g.AddComponentRaw(c.GetType());
                }
            }
            foreach (Transform child in st.children)
            {
                GameObject cg = CloneTree(child.go, map);
                cg.transform.Link(gt);
            }
            return g;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Transform))
                {
                    continue;
                }
                // Every field not marked NonSerialized is copied, private ones included, unlike
                // Unity, which copies only public or SerializeField fields.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
                    }
                }
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v is Delegate || v.GetType().IsValueType)
            {
                return v;
            }
            if (map.TryGetValue(v, out object mapped) || v is Object)
            {
                return mapped ?? v;
            }
            Type type = v.GetType();
            object n;
            if (v is Array a)
            {
                Array na = (Array)a.Clone();
                map[v] = na;
                for (int i = 0; i < na.Length; i++)
                {
                    na.SetValue(CopyValue(a.GetValue(i), map), i);
                }
                return na;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                map[v] = nl;
                foreach (object e in (IList)v)
                {
                    nl.Add(CopyValue(e, map));
                }
                return nl;
            }
            if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(Dictionary<,>) || type.GetGenericTypeDefinition() == typeof(HashSet<>)))
            {
                // Dictionaries and hash sets are copied with their entries, unlike Unity, which
                // does not serialize them.
                return map[v] = Activator.CreateInstance(type, v);
            }
            if (!type.IsDefined(typeof(SerializableAttribute), false) || type.Namespace != null && type.Namespace.StartsWith("System") || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return v;
            }
            n = Activator.CreateInstance(type, true);
            map[v] = n;
            CopyFields(v, n, type, map);
            return n;
        }
    }
}
