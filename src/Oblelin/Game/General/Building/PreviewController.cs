using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.General.Building
{
    /// <summary>
    /// A class that implements the <c>PreviewController</c>.
    /// </summary>
    public class PreviewController : MonoBehaviour, IEntityRefHandler
    {
        /// <summary>
        /// The valid material
        /// </summary>
        [SerializeField]
        private Material m_validMaterial;
        /// <summary>
        /// The invalid material
        /// </summary>
        [SerializeField]
        private Material m_invalidMaterial;

        /// <summary>
        /// The renderers
        /// </summary>
        private MeshRenderer[] m_renderers;
        /// <summary>
        /// The is valid
        /// </summary>
        private bool m_isValid;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is valid.
        /// </summary>
        /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
        public bool IsValid
        {
            get => m_isValid;
            set
            {
                // The renderers are looked up once, on the first set, so child renderers added
                // after that keep their material.
                m_isValid = value;
                if (m_renderers == null)
                {
                    m_renderers = GetComponentsInChildren<MeshRenderer>();
                }
                foreach (var m_renderer in m_renderers)
                {
                    // Assigning .material gives each renderer its own material instance rather
                    // than changing the shared asset.
                    m_renderer.material = m_isValid ? m_validMaterial : m_invalidMaterial;
                }
            }
        }

        /// <summary>
        /// Initializes the specified entity manager.
        /// </summary>
        /// <param name="entityManager">The entity manager.</param>
        /// <param name="entity">The entity.</param>
        public void Init(EntityManager entityManager, Entity entity)
        {
            // Registers this controller on the entity so systems can read it as a managed
            // component.
            entityManager.AddComponentObject(entity, this);
        }
    }
}
