// Stand-in for the engine's SpriteRenderer: nothing is drawn; it keeps what the game sets and the
// host's show prints it.
namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool flipX;
        public Color color = Color.white;
        public int sortingOrder;
        public bool enabled = true;
    }
}
