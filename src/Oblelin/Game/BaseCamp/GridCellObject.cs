/*
 * Caches the Renderer that RequireComponent guarantees on this object when it starts.
 */
using UnityEngine;

namespace Oblelin.Game.BaseCamp {
    [RequireComponent(typeof(Renderer))]
    public class GridCellObject : MonoBehaviour
    {
        private Renderer m_renderer;
        
        void Start()
        {
            m_renderer = GetComponent<Renderer>();
        }
    }
}    
