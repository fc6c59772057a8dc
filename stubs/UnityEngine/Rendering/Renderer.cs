// Stand-in for UnityEngine.Renderer: a drawn part; it keeps its materials, property block and flags, nothing is drawn.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] m_Materials = new Material[0];
        [System.NonSerialized]
        private bool m_Instanced;
        [System.NonSerialized]
        private readonly MaterialPropertyBlock m_PropertyBlock = new MaterialPropertyBlock();

        public bool enabled { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        /// <summary>
        /// A zero-size box at the transform's position, whereas Unity returns the world-space box
        /// around the drawn geometry.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set => sharedMaterials = new[] { value };
        }

        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set
            {
                m_Materials = (Material[])value.Clone();
                m_Instanced = false;
            }
        }

        public Material material
        {
            get
            {
                InstanceMaterials();
                return sharedMaterial;
            }
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get
            {
                InstanceMaterials();
                return sharedMaterials;
            }
            set => sharedMaterials = value;
        }

        /// <summary>
        /// The renderer's values are added on top of what the block already holds, whereas Unity
        /// clears the block before filling it.
        /// </summary>
        public void GetPropertyBlock(MaterialPropertyBlock properties) => properties.Properties.CopyFrom(m_PropertyBlock.Properties);
        /// <summary>
        /// The values are merged into the stored ones, so ids set earlier survive, whereas Unity
        /// replaces the renderer's block with the given one.
        /// </summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties) => m_PropertyBlock.Properties.CopyFrom(properties.Properties);

        private void InstanceMaterials()
        {
            if (m_Instanced)
            {
                return;
            }
            for (int i = 0; i < m_Materials.Length; i++)
            {
                if (m_Materials[i] != null)
                {
                    m_Materials[i] = new Material(m_Materials[i]);
                }
            }
            m_Instanced = true;
        }
    }
}
