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
    }
}
