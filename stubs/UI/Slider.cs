// Stand-in for uGUI's Slider: a value kept between minValue and maxValue; onValueChanged fires
// only when the value changes.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        private float current;
        private float max = 1f;

        public float minValue;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float maxValue
        {
            get => max;
            set
            {
                max = value;
                this.value = current;
            }
        }

        public float value
        {
            get => current;
            set
            {
                float clamped = value < minValue ? minValue : value > max ? max : value;
                if (clamped == current)
                    return;
                current = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }
}
