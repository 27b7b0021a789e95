// Stand-in for the engine's Behaviour: a component that can be enabled and disabled; a
// MonoBehaviour gets OnEnable and OnDisable when that changes while it is in play.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value)
                    return;

                isEnabled = value;
                if (this is MonoBehaviour behaviour && behaviour.awoken && gameObject.activeInHierarchy)
                {
                    if (value)
                        World.Enable(behaviour);
                    else
                        World.Disable(behaviour);
                }
            }
        }

        public bool isActiveAndEnabled => isEnabled && !destroyed && gameObject.activeInHierarchy;
    }
}
