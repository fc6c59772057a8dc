/*
 * Internal enum with two world map views: Planet and Continent.
 */
namespace Oblelin.Game.UI.WorldMap
{
    internal enum WorldMapViewType
    {
        Planet,
        Continent
    }
}
