// Stand-in for the engine's KeyCode: the keys that the game names.
namespace UnityEngine
{
    public enum KeyCode
    {
        A, C, D, G, S, W, Space, LeftControl, LeftShift, Escape
    }
}
