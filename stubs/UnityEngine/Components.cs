// Stand-in for the Unity engine: components with no behaviour here (Camera, ParticleSystem, SpriteRenderer, TextMesh).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
    }

    public class ParticleSystem : Component
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }
}
