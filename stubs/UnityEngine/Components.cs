// Stand-in for the Unity engine: components with no behaviour here (Camera, ParticleSystem, Renderer, ParticleSystemRenderer, SpriteRenderer, TextMesh).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
    }

    public class ParticleSystem : Component
    {
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }
}
