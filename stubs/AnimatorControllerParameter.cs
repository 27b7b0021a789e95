// Stand-in for the engine's AnimatorControllerParameter.
namespace UnityEngine
{
    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
    }
}
