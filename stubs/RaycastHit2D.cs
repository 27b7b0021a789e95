// Stand-in for the engine's RaycastHit2D: a miss has a null collider.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }

        public Transform transform => collider != null ? collider.transform : null;
    }
}
