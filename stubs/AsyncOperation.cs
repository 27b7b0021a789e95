// Stand-in for the engine's AsyncOperation of a scene load: progress stops at 0.9 while
// activation is held; once allowed, the scene loads at the end of that frame.
namespace UnityEngine
{
    public class AsyncOperation
    {
        public bool allowSceneActivation = true;

        public bool isDone { get; internal set; }

        public float progress => isDone ? 1f : 0.9f;
    }
}
