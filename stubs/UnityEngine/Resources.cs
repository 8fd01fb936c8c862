// Stand-in for Unity (UnityEngine): Resources, returning what the host registered with Engine.RegisterResource.
using System;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            Engine.resources.TryGetValue(path, out Object o);
            return o;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
        public static Object Load(string path, Type type) { Object o = Load(path); return type.IsInstanceOfType(o) ? o : null; }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
    }
}
