/*
 * Minimap modifier entry with its source, color and box area.
 */
using UnityEngine;

namespace Oblelin.Game.UI
{
    public struct MinimapModifierData
    {
        public MinimapModifier Source;
        public Color Color;
        public BoxCollider Area;
    }
}
