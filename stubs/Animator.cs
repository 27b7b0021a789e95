// Stand-in for the engine's Animator: the bool parameters it has been given, its speed, Rebind,
// and a one-second state whose normalized time counts from the last change of a bool.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private double changedAt = World.Now;

        public float speed = 1f;

        public AnimatorControllerParameter[] parameters =>
            bools.Keys.Select(key => new AnimatorControllerParameter { name = key, type = AnimatorControllerParameterType.Bool }).ToArray();

        public void SetBool(string name, bool value)
        {
            if (GetBool(name) != value)
                changedAt = World.Now;
            bools[name] = value;
        }

        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

        public void Rebind()
        {
            foreach (string key in bools.Keys.ToArray())
                bools[key] = false;
            changedAt = World.Now;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { length = 1f, normalizedTime = (float)(World.Now - changedAt) };

        internal override void OnCloned() => bools = new Dictionary<string, bool>(bools);
    }
}
