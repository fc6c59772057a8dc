/*
 * Runtime slot pairing point-of-interest data with a pool index.
 */
namespace Oblelin.Game.WorldMap
{
    public struct PointOfInterestSlotData 
    {
        public PointOfInterestData POI;
        public int PoolIndex;
    }
}
