// Stand-in for the engine's Time: every frame is one fixed step of 0.02 s of game time.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => World.FrameTime;

        public static float fixedDeltaTime => World.FrameTime;

        public static float time => (float)World.Now;
    }
}
