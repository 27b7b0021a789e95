// Stand-in for the engine's UnityEvent: listeners added, removed and invoked.
using System;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private Action listeners;

        public void AddListener(Action call) => listeners += call;

        public void RemoveListener(Action call) => listeners -= call;

        public void Invoke() => listeners?.Invoke();
    }
}
