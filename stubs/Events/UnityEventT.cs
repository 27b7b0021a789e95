// Stand-in for the engine's UnityEvent<T0>: listeners added, removed and invoked with a value.
using System;

namespace UnityEngine.Events
{
    public class UnityEvent<T0>
    {
        private Action<T0> listeners;

        public void AddListener(Action<T0> call) => listeners += call;

        public void RemoveListener(Action<T0> call) => listeners -= call;

        public void Invoke(T0 arg0) => listeners?.Invoke(arg0);
    }
}
