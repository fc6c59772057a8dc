/*
 * Saved slot that refers to its point of interest by id and keeps its pool index.
 */
namespace Oblelin.Game.WorldMap
{
    public struct PointOfInterestSlotSaveData 
    {
        public int PointOfInterestId;
        public int PoolIndex;
    }
}
