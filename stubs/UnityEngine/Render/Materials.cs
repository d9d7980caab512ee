// Stand-in for UnityEngine: materials and shaders hold their shader, colour, texture and named properties; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        public Shader()
        {
        }

        // Nothing is compiled here: a shader is known by its name only.
        public static Shader Find(string name)
        {
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();

        // A blank material, what a missing material asset loads as.
        public Material()
        {
            renderQueue = 2000;
        }

        public Material(Shader shader) : this()
        {
            this.shader = shader;
        }

        public Material(Material source) : this()
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            name = source.name;
            foreach (KeyValuePair<string, Color> pair in source._colors)
            {
                _colors[pair.Key] = pair.Value;
            }
            foreach (KeyValuePair<string, Texture> pair in source._textures)
            {
                _textures[pair.Key] = pair.Value;
            }
            foreach (KeyValuePair<string, Vector2> pair in source._offsets)
            {
                _offsets[pair.Key] = pair.Value;
            }
        }

        public Shader shader { get; set; }

        public int renderQueue { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get
            {
                Texture texture;
                return _textures.TryGetValue("_MainTex", out texture) ? texture : null;
            }
            set { _textures["_MainTex"] = value; }
        }

        public Vector2 mainTextureOffset
        {
            get
            {
                Vector2 offset;
                return _offsets.TryGetValue("_MainTex", out offset) ? offset : new Vector2(0f, 0f);
            }
            set { _offsets["_MainTex"] = value; }
        }

        public void SetColor(string name, Color value)
        {
            _colors[name] = value;
        }

        // A colour never set reads as white, the default tint of a blank material.
        public Color GetColor(string name)
        {
            Color value;
            return _colors.TryGetValue(name, out value) ? value : new Color(1f, 1f, 1f, 1f);
        }
    }
}
