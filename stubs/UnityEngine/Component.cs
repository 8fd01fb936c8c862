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

        public bool CompareTag(string t) { return go.tag == t; }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return go.GetComponents(type); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type) { return go.GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive) { return go.GetComponentInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type) { return go.GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return go.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
        public Component GetComponentInParent(Type type) { return go.GetComponentInParent(type); }
        public void SendMessage(string methodName) { go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName) { go.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object value) { go.BroadcastMessage(methodName, value); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { go.BroadcastMessage(methodName, options); }
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { go.BroadcastMessage(methodName, value, options); }
        public void SendMessageUpwards(string methodName) { go.SendMessageUpwards(methodName); }
        public void SendMessageUpwards(string methodName, object value) { go.SendMessageUpwards(methodName, value); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { go.SendMessageUpwards(methodName, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { go.SendMessageUpwards(methodName, value, options); }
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
