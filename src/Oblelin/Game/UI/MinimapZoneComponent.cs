/*
 * Per-zone minimap settings: the texture drawn as the map, the world rectangle that texture
 * covers, which maps world x/z to minimap space, and whether the zoom buttons are hidden.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.Tooling;
using Oblelin.Engine.ZoneManagement;
using UnityEngine;

namespace Oblelin.Game.UI
{
    [ZoneRequiredComponent]
    public class MinimapZoneComponent : IZoneComponent
    {
        [ReflectionHandle(nameof(MinimapTexture))]
        [SerializeField]
        private Texture2D m_minimapTexture;
        public Texture2D MinimapTexture => m_minimapTexture;

        [SerializeField]
        [ReflectionHandle(nameof(WorldRect))]
        private Rect m_worldRect;
        public Rect WorldRect => m_worldRect;

        [ReflectionHandle(nameof(LockZoom))]
        [SerializeField]
        private bool m_lockZoom = true;
        public bool LockZoom => m_lockZoom;
    }
}
