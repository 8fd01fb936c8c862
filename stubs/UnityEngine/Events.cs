// Stand-in for Unity (UnityEngine.Events): UnityEvent and UnityAction with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        readonly List<Delegate> calls = new List<Delegate>();

        protected void Add(Delegate call)
        {
            calls.Add(call);
        }

        // A copy, so listeners may add or remove listeners while the event runs.
        protected Delegate[] Calls()
        {
            return calls.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in Calls())
                call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls())
                call(arg0);
        }
    }
}
