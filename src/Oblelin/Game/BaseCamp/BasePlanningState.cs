namespace Oblelin.Game.BaseCamp;

/// <summary>
/// Sub-modes of base planning; Normal is the default one.
/// </summary>
public enum BasePlanningState
{
    Normal,
    BuildingPlacement,
    FoundationPlacement,
    Deconstruction,
    ExteriorModulePlacement,
    Cleanup,
    BuildingRelocate,
}
