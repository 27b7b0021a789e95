// Stand-in for the engine's Sprite: the art is missing, so a sprite is a blank placeholder with
// a name.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }
}
