// Stand-in for the Unity engine: sprites, textures and sound. Nothing is drawn or played here;
// missing art loads as a blank Texture2D. It is not Unity.
namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width = 1;
        public int height = 1;
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite();
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public int sortingOrder;
    }

    public class AudioSource : Behaviour
    {
        // No sound device here.
        public void Play()
        {
        }
    }
}
