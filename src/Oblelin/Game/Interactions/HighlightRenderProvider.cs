/*
 * Caches the Renderer components on its own GameObject at Awake so that highlight views can read
 * them as an array.
 */
using UnityEngine;

namespace Oblelin.Game.Interactions
{
    public class HighlightRenderProvider : MonoBehaviour
    {
        private Renderer[] m_renderers;
        public Renderer[] Renderers => m_renderers;

        private void Awake()
        {
            m_renderers = GetComponents<Renderer>();
        }
    }
}
