/*
 * Exposes the inspector-assigned materials, outline colors and fade curve used for world map zone
 * visuals as read-only properties on a scene singleton.
 */
using Oblelin.Engine;
using Oblelin.Game.Combat;
using UnityEngine;

namespace Oblelin.Game.WorldMap
{
    public class WorldMapLogicConfig : MonoSingleton<WorldMapLogicConfig>
    {
        [SerializeField] private Material m_zoneLockedMaterial;
        [SerializeField] private Material m_zoneHighlightedMaterial;
        [SerializeField] private Color m_outlineColorDefault;
        [SerializeField] private Color m_outlineColorHover;
        [SerializeField] private AnimationCurve m_vfxFade;

        public Material ZoneLockedMaterial => m_zoneLockedMaterial;
        public Material ZoneHighlightedMaterial => m_zoneHighlightedMaterial;
        public Color OutlineColorDefault => m_outlineColorDefault;
        public Color OutlineColorHover => m_outlineColorHover;
        public AnimationCurve VFXFade => m_vfxFade;
    }
}
