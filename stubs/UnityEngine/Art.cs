// Stand-in for the Unity engine: art assets (Texture, Texture2D, Sprite, Material, Shader, RuntimeAnimatorController); blank, no pixels.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        // The sprite takes its texture's name, so the host can tell one icon from another.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture.name };
        }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Texture mainTexture;

        public Material(Shader shader) { }
    }

    public class RuntimeAnimatorController : Object
    {
    }
}
