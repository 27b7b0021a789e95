// Stand-in for the engine's Collision2D: what a collision message tells its receiver.
namespace UnityEngine
{
    public class Collision2D
    {
        /// <summary>The other's collider.</summary>
        public Collider2D collider { get; internal set; }

        /// <summary>The receiver's own collider.</summary>
        public Collider2D otherCollider { get; internal set; }

        /// <summary>The other's body object, else its collider's object.</summary>
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public Vector2 relativeVelocity { get; internal set; }
    }
}
