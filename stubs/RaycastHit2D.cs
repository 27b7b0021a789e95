// Stand-in for the engine's RaycastHit2D: a miss has a null collider and a distance of 0.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }

        /// <summary>How far the cast went before it met the collider.</summary>
        public float distance { get; internal set; }

        public Transform transform => collider != null ? collider.transform : null;
    }
}
