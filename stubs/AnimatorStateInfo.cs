// Stand-in for the engine's AnimatorStateInfo.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float length;
        public float normalizedTime;
    }
}
