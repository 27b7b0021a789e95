// Stand-in for Cinemachine's noise component: it keeps its gains.
using UnityEngine;

namespace Unity.Cinemachine
{
    public class CinemachineBasicMultiChannelPerlin : Behaviour
    {
        public float AmplitudeGain;
        public float FrequencyGain;
    }
}
