// Stand-in for the Unity engine's UnityEvent and UnityAction (UnityEngine.Events): runtime listeners, invoked in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        // Runtime listeners are not serialized, so a cloned object's event starts empty.
        [NonSerialized] List<UnityAction> listeners;
        List<UnityAction> Listeners { get { return listeners ??= new List<UnityAction>(); } }

        public void AddListener(UnityAction call) { Listeners.Add(call); }
        public void RemoveListener(UnityAction call) { Listeners.Remove(call); }

        public void Invoke()
        {
            foreach (UnityAction call in Listeners.ToArray()) call();
        }
    }
}
