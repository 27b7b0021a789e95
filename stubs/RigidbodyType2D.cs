// Stand-in for the engine's RigidbodyType2D.
namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic, Kinematic, Static
    }
}
