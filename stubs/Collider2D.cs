// Stand-in for the engine's Collider2D: an axis-aligned box with an offset, trigger flag and the
// body it belongs to.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;

        internal virtual Vector2 Size => Vector2.zero;

        public Bounds bounds => new Bounds(transform.position + (Vector3)offset, Size);

        /// <summary>The nearest Rigidbody2D on this object or an ancestor.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null)
                        return body;
                }
                return null;
            }
        }

        internal bool InPlay => enabled && !destroyed && gameObject.activeInHierarchy;
    }
}
