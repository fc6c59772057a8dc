namespace Oblelin.Game.WorldMap
{
    /// <summary>
    /// Data a point of interest keeps for its mission and saves with it.
    /// </summary>
    public interface IMissionData
    {
    }
}
