// Stand-in for URP's Light2D: it keeps its colour.
namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public Color color = Color.white;
    }
}
