// Stands in for UnityEngine.Events: UnityAction and UnityEvent (runtime listeners only).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized]
        private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            Listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            Listeners.Clear();
        }

        public void Invoke()
        {
            // A listener may add or remove listeners while the event runs: call the ones present now.
            foreach (UnityAction call in Listeners.ToArray())
            {
                call();
            }
        }

        // Lists are rebuilt here when the object was created without its constructor (copied or read from JSON).
        private List<UnityAction> Listeners
        {
            get { return listeners ??= new List<UnityAction>(); }
        }
    }
}
