namespace Oblelin.Game.WorldMap
{
    /// <summary>
    /// Point categories; order matches the bit positions in PointOfInterestTypeMask.
    /// </summary>
    public enum PointOfInterestType
    {
        BasePoint,
        Mission,
        Dungeon,
        Story,
        Outpost,
        ResourceCollect,
        Dilemma,
        /// <summary>
        /// A continent's base: the map draws no marker for it and starts scans and travel lines
        /// from it.
        /// </summary>
        ContinentBase
    }
}
