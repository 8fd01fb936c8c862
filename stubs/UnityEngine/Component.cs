// Stand-in for Unity (UnityEngine): Component and Behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;
        internal bool live;
        internal bool started;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }

        /// <summary>
        /// Compares the strings only, while Unity logs an error when the tag asked for is not
        /// defined.
        /// </summary>
        public bool CompareTag(string t) { return go.tag == t; }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
        public void SendMessageUpwards(string methodName) { go.SendMessageUpwards(methodName); }
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (value == enabledFlag)
                {
                    return;
                }
                enabledFlag = value;
                if (awoken && !destroyed && go.activeInHierarchy)
                {
                    if (value)
                    {
                        Engine.Enable(this);
                    }
                    else
                    {
                        Engine.Disable(this);
                    }
                }
            }
        }

        public bool isActiveAndEnabled { get { return enabledFlag && awoken && go.activeInHierarchy; } }
    }
}
