/*
 * Component describing an aura preview: radius, an EntityQueryMask that tests entities against a
 * query, highlight polarity, and hover-only and arrow flags.
 */
using Unity.Entities;

namespace Oblelin.Game.BaseCamp;

public struct PreviewAuraComponent : IComponentData
{
    public float Radius;
    public EntityQueryMask EntityMask;
    public HighlightType HighlightType;
    public bool ApplyOnlyToHoverBuilding;
    public bool ShowArrows;
}
