// Stand-in for Unity (UnityEngine.EventSystems): UIBehaviour and EventSystem.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        void OnEnable()
        {
            if (current == null)
                current = this;
        }

        void OnDisable()
        {
            // Unity hands current to another enabled EventSystem when this one is disabled; this
            // stub leaves it null.
            if (current == this)
                current = null;
        }
    }
}
