// Not a Unity API: the host handle driving the stand-in engine (frame loop, scenes, resources, reset) and its bookkeeping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float rate;
            public bool cancelled;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Behaviour> startQueue = new List<Behaviour>();
        static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        static readonly List<GameObject> pending = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<string> buildOrder = new List<string>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        static List<Action> nextFrame = new List<Action>();
        static int defer;
        static string dataPath;
        internal static Scene activeScene = new Scene("", 0);
        internal static string pendingScene;
        internal static AsyncOperation pendingOp;

        internal static event Action FixedStep;
        internal static event Action FrameUpdate;
        internal static event Action LateFrameUpdate;
        public static event Action Resetting;

        public static string DataPath
        {
            get { return dataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "persistent"); }
            set { dataPath = value; }
        }

        public static void Reset()
        {
            pendingScene = null;
            pendingOp = null;
            defer = 0;
            pending.Clear();
            foreach (GameObject g in objects.ToArray())
            {
                if (!g.destroyed && (object)g.transform.parentT == null)
                {
                    DestroyNow(g);
                }
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            startQueue.Clear();
            destroyQueue.Clear();
            nextFrame.Clear();
            scenes.Clear();
            buildOrder.Clear();
            resources.Clear();
            activeScene = new Scene("", 0);
            Time.Reset();
            // Every reset draws the same random numbers, so a test runs the same way each time.
            Random.InitState(0);
            PlayerPrefs.Unload();
            Input.Clear();
            Application.lastOpenedURL = null;
            Resetting?.Invoke();
        }

        public static void Run(float seconds, float dt = 1f / 60f)
        {
            int frames = (int)Math.Ceiling(seconds / dt - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Step(dt);
            }
        }

        public static void Step(float dt = 1f / 60f)
        {
            Time.BeginFrame(dt);
            List<Action> actions = nextFrame;
            nextFrame = new List<Action>();
            foreach (Action a in actions)
            {
                Guard(a);
            }
            RunStarts();
            // Unity runs FixedUpdate as many times in a frame as the fixed time step needs, which
            // can be several times or none. This loop runs the fixed phase exactly once per frame
            // whenever timeScale is above zero.
            if (Time.timeScale > 0f)
            {
                Time.inFixed = true;
                Broadcast("FixedUpdate");
                Guard(FixedStep);
                Time.inFixed = false;
                Resume(Coroutine.Wait.Fixed);
            }
            Broadcast("Update");
            Resume(Coroutine.Wait.Frame);
            RunInvokes();
            Guard(FrameUpdate);
            Broadcast("LateUpdate");
            Guard(LateFrameUpdate);
            // Unity calls OnGUI once for each GUI event, usually several times a frame. Here it is
            // sent only once per frame.
            Broadcast("OnGUI");
            Resume(Coroutine.Wait.EndOfFrame);
            var due = destroyQueue.FindAll(d => d.due <= Time.time);
            destroyQueue.RemoveAll(d => d.due <= Time.time);
            foreach (var d in due)
            {
                DestroyNow(d.obj);
            }
            if (pendingScene != null)
            {
                // Unity raises progress gradually while it loads. Here progress jumps to 0.9 in
                // one frame, and the scene loads on a later frame once activation is allowed. With
                // no operation, the scene loads at the end of this same step.
                if (pendingOp != null && pendingOp.progress < 0.9f)
                {
                    pendingOp.progress = 0.9f;
                }
                else if (pendingOp == null || pendingOp.allowSceneActivation)
                {
                    LoadNow();
                }
            }
            Input.EndFrame();
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
            if (!buildOrder.Contains(name))
            {
                buildOrder.Add(name);
            }
        }

        public static void Build(Action build)
        {
            defer++;
            try
            {
                build();
            }
            finally
            {
                defer--;
            }
            if (defer == 0)
            {
                GameObject[] list = pending.ToArray();
                pending.Clear();
                foreach (GameObject g in list)
                {
                    Wake(g);
                }
            }
        }

        public static void RegisterResource(string path, Object asset)
        {
            if (asset is GameObject g && !g.asset)
            {
                Sleep(g);
                g.asset = true;
            }
            resources[path] = asset;
        }

        public static GameObject Prefab(string name) { return new GameObject(name, true); }

        public static void NextFrame(Action action) { nextFrame.Add(action); }

        static void Guard(Action a)
        {
            try
            {
                a?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // ---- scenes ----

        static void LoadNow()
        {
            string name = pendingScene;
            AsyncOperation op = pendingOp;
            pendingScene = null;
            pendingOp = null;
            foreach (GameObject g in objects.ToArray())
            {
                if (!g.destroyed && (object)g.transform.parentT == null && !g.asset && !g.dontDestroy)
                {
                    DestroyNow(g);
                }
            }
            destroyQueue.RemoveAll(d => d.obj.destroyed);
            if (!buildOrder.Contains(name))
            {
                buildOrder.Add(name);
            }
            int index = buildOrder.IndexOf(name);
            activeScene = new Scene(name, index);
            Time.LevelLoaded();
            if (scenes.TryGetValue(name, out Action build) && build != null)
            {
                Build(build);
            }
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.live && !b.destroyed)
                {
                    Call(b, "OnLevelWasLoaded", index, true);
                }
            }
            if (op != null)
            {
                op.progress = 1f;
                op.isDone = true;
            }
        }

        // ---- objects and messages ----

        internal static IEnumerable<GameObject> ActiveSceneObjects()
        {
            return objects.ToArray().Where(g => !g.destroyed && g.activeInHierarchy && !g.IsAsset);
        }

        internal static IEnumerable<Object> SceneObjects(Type type)
        {
            if (type == typeof(GameObject))
            {
                return ActiveSceneObjects();
            }
            return ActiveSceneObjects().SelectMany(g => g.components.Where(c => type.IsInstanceOfType(c) && !c.destroyed));
        }

        internal static void Wake(GameObject g)
        {
            if (g.destroyed || !g.activeInHierarchy || g.IsAsset)
            {
                return;
            }
            if (defer > 0)
            {
                pending.Add(g);
                return;
            }
            // Children are taken before Awake, so one that an Awake moves elsewhere still wakes.
            Transform[] children = g.transform.children.ToArray();
            foreach (Component c in g.components.ToArray())
            {
                WakeComponent(c);
            }
            foreach (Transform t in children)
            {
                Wake(t.go);
            }
        }

        internal static void WakeComponent(Component c)
        {
            GameObject g = c.go;
            if (c.destroyed || g.destroyed || !g.activeInHierarchy || g.IsAsset)
            {
                return;
            }
            if (defer > 0)
            {
                pending.Add(g);
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is Behaviour nb)
                {
                    behaviours.Add(nb);
                }
                Call(c, "Awake");
                if (c.destroyed || !g.activeInHierarchy)
                {
                    return;
                }
            }
            if (c is ParticleSystem p)
            {
                p.Play(false);
            }
            if (c is Behaviour b && b.enabled && !b.live)
            {
                Enable(b);
            }
        }

        internal static void Enable(Behaviour b)
        {
            b.live = true;
            if (!b.started)
            {
                startQueue.Add(b);
            }
            Call(b, "OnEnable");
        }

        internal static void Disable(Behaviour b)
        {
            b.live = false;
            Call(b, "OnDisable");
        }

        internal static void Sleep(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (c is MonoBehaviour m)
                {
                    StopCoroutines(m, x => true);
                }
                if (c is Behaviour b && b.live)
                {
                    Disable(b);
                }
            }
            foreach (Transform t in g.transform.children.ToArray())
            {
                if (t.go.activeSelfFlag)
                {
                    Sleep(t.go);
                }
            }
        }

        internal static void QueueDestroy(Object o, float t)
        {
            if (t <= 0f)
            {
                o.destroyPending = true;
            }
            destroyQueue.Add((o, Time.time + t));
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null)
            {
                return;
            }
            if (o is GameObject g)
            {
                Sleep(g);
                DestroyTree(g);
                g.transform.Link(null);
            }
            else if (o is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
            }
            else if (o is Component c)
            {
                if (c is Behaviour b && b.live)
                {
                    Disable(b);
                }
                DestroyComponent(c);
                c.go.components.Remove(c);
            }
            else
            {
                o.destroyed = true;
            }
        }

        static void DestroyTree(GameObject g)
        {
            foreach (Transform t in g.transform.children.ToArray())
            {
                DestroyTree(t.go);
            }
            foreach (Component c in g.components.ToArray())
            {
                DestroyComponent(c);
            }
            g.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour m)
            {
                StopCoroutines(m, x => true);
                foreach (Invocation i in invokes.Where(i => i.owner == (object)m).ToArray())
                {
                    CancelInvoke(i);
                }
            }
            if (c.awoken)
            {
                Call(c, "OnDestroy");
            }
            c.destroyed = true;
        }

        static void RunStarts()
        {
            for (int pass = 0; startQueue.Count > 0 && pass < 100; pass++)
            {
                Behaviour[] batch = startQueue.ToArray();
                startQueue.Clear();
                foreach (Behaviour b in batch)
                {
                    if (!b.destroyed && !b.started && b.live && !b.destroyPending && !b.go.destroyPending)
                    {
                        b.started = true;
                        Call(b, "Start");
                    }
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.started && b.live && !b.destroyed && FindMethod(b.GetType(), message, false) != null)
                {
                    Call(b, message);
                }
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            if (methods.TryGetValue((type, name, withArg), out MethodInfo found))
            {
                return found;
            }
            MethodInfo zero = null, one = null;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition)
                    {
                        int n = m.GetParameters().Length;
                        if (n == 0 && zero == null)
                        {
                            zero = m;
                        }
                        else if (n == 1 && one == null)
                        {
                            one = m;
                        }
                    }
                }
            }
            found = withArg ? one ?? zero : zero ?? one;
            methods[(type, name, withArg)] = found;
            return found;
        }

        internal static bool Call(Component c, string name, object arg = null, bool withArg = false)
        {
            MethodInfo m = FindMethod(c.GetType(), name, withArg);
            if (m == null)
            {
                return false;
            }
            object[] args = null;
            if (m.GetParameters().Length == 1)
            {
                Type pt = m.GetParameters()[0].ParameterType;
                args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            try
            {
                object r = m.Invoke(c, args);
                if (r is IEnumerator e && c is MonoBehaviour mb)
                {
                    StartCoroutine(mb, e, null);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        internal static void Deliver(GameObject[] targets, string name, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject g in targets)
            {
                if (g.destroyed || !g.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour && !c.destroyed)
                    {
                        received |= Call(c, name, value, value != null);
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
        }

        // ---- invokes ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + time, rate = rate });
        }

        internal static void CancelInvoke(Invocation i)
        {
            i.cancelled = true;
            invokes.Remove(i);
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.cancelled || i.due > Time.time)
                {
                    continue;
                }
                if (i.owner.destroyed)
                {
                    CancelInvoke(i);
                    continue;
                }
                if (i.rate > 0f)
                {
                    i.due += i.rate;
                }
                else
                {
                    CancelInvoke(i);
                }
                if (!Call(i.owner, i.method))
                {
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (owner.destroyed || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine, methodName);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == (object)owner && match(c))
                {
                    c.done = true;
                }
            }
        }

        static void Resume(Coroutine.Wait phase)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.Ready(phase))
                {
                    Advance(c);
                }
            }
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true;
                    return;
                }
                if (c.done)
                {
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        c.done = true;
                    }
                    continue;
                }
                if (c.Yield(top.Current))
                {
                    return;
                }
            }
        }
    }
}
