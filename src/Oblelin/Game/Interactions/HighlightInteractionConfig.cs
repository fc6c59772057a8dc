/*
 * Asset holding the two outline materials for resource nodes, one for when the interaction can
 * execute and one for when it cannot. It is read through its shared singleton instance.
 */
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.Interactions
{
    [CreateAssetMenu(fileName = "HighlightInteractionConfig", menuName = "Oblelin/Config/HighlightInteractionConfig")]
    public class HighlightInteractionConfig : SingletonScriptableObject<HighlightInteractionConfig>
    {
        [SerializeField] private Material m_resourceNodeActiveOutlineMaterial;
        [SerializeField] private Material m_resourceNodeInactiveOutlineMaterial;
        
        public Material ResourceNodeActiveOutlineMaterial => m_resourceNodeActiveOutlineMaterial;
        public Material ResourceNodeInactiveOutlineMaterial => m_resourceNodeInactiveOutlineMaterial;
    }
}
