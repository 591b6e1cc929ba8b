// Part of the stand-in for Unity (not Unity): Material and Shader, plain holders of the properties set on them.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Shader here has no members, unlike Unity's Shader, which offers Shader.Find and property
    /// IDs; a Material in this stub only keeps the reference it was given.
    /// </summary>
    public class Shader : Object
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> m_Floats;
        private readonly Dictionary<string, Color> m_Colors;
        private readonly Dictionary<string, Vector2> m_TextureScales;
        private readonly Dictionary<string, Vector2> m_TextureOffsets;

        public Material(Shader shader)
        {
            this.shader = shader;
            m_Floats = new Dictionary<string, float>();
            m_Colors = new Dictionary<string, Color>();
            m_TextureScales = new Dictionary<string, Vector2>();
            m_TextureOffsets = new Dictionary<string, Vector2>();
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_TextureScales = new Dictionary<string, Vector2>(source.m_TextureScales);
            m_TextureOffsets = new Dictionary<string, Vector2>(source.m_TextureOffsets);
        }

        public Shader shader { get; set; }

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return m_Floats.TryGetValue(name, out float value) ? value : 0f;
        }

        public void SetColor(string name, Color value)
        {
            m_Colors[name] = value;
        }

        public Color GetColor(string name)
        {
            return m_Colors.TryGetValue(name, out Color value) ? value : default;
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            m_TextureScales[name] = value;
        }

        public Vector2 GetTextureScale(string name)
        {
            return m_TextureScales.TryGetValue(name, out Vector2 value) ? value : Vector2.one;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            m_TextureOffsets[name] = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            return m_TextureOffsets.TryGetValue(name, out Vector2 value) ? value : Vector2.zero;
        }
    }
}
