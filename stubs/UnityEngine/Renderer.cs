// Part of the stand-in for Unity (not Unity): renderers, plain holders of their materials and settings; nothing is drawn.
// As in Unity, the first read of material/materials replaces the shared materials by copies owned by this renderer;
// a renderer without any material gets a new one then. A clone made by Instantiate shares the materials again.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private static readonly ConditionalWeakTable<Renderer, object> s_Instanced = new ConditionalWeakTable<Renderer, object>();

        private Material[] m_Materials = new Material[0];

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set
            {
                if (m_Materials.Length == 0)
                    m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
        }

        public Material material
        {
            get
            {
                InstantiateMaterials();
                if (m_Materials.Length == 0)
                    m_Materials = new[] { new Material((Shader)null) };
                return m_Materials[0];
            }
        }

        public Material[] materials
        {
            get
            {
                InstantiateMaterials();
                return (Material[])m_Materials.Clone();
            }
            set
            {
                m_Materials = (Material[])value.Clone();
                s_Instanced.AddOrUpdate(this, null);
            }
        }

        private void InstantiateMaterials()
        {
            if (s_Instanced.TryGetValue(this, out _))
                return;
            for (int i = 0; i < m_Materials.Length; i++)
            {
                if (m_Materials[i] != null)
                    m_Materials[i] = new Material(m_Materials[i]);
            }
            s_Instanced.AddOrUpdate(this, null);
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[2];

        public float startWidth { get; set; } = 1f;

        public float endWidth { get; set; } = 1f;

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return m_Positions[index];
        }
    }

    public class TrailRenderer : Renderer
    {
        public bool emitting { get; set; } = true;

        public void Clear()
        {
        }
    }
}
