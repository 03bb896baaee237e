using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Blank placeholders for the art the editor would assign: sprites, textures and materials carry only a name.
    /// </summary>
    public static class Art
    {
        public static Sprite Sprite(string name)
        {
            var sprite = UnityEngine.Sprite.Create(Texture(name), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        /// <summary>n sprites named name_0 ... name_(n-1), for the lists the scripts index.</summary>
        public static List<Sprite> Sprites(string name, int n)
        {
            var sprites = new List<Sprite>();
            for (int i = 0; i < n; i++)
                sprites.Add(Sprite(name + "_" + i));
            return sprites;
        }

        static Texture2D Texture(string name)
        {
            var texture = new Texture2D(4, 4);
            texture.name = name;
            return texture;
        }

        public static List<Texture> Textures(string name, int n)
        {
            var textures = new List<Texture>();
            for (int i = 0; i < n; i++)
                textures.Add(Texture(name + "_" + i));
            return textures;
        }

        public static Material Material(string name)
        {
            var material = new Material(Shader.Find("Sprites/Default"));
            material.name = name;
            return material;
        }
    }
}
