// Stand-in for the engine's ForceMode2D.
namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force, Impulse
    }
}
