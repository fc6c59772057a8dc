/*
 * Non-generic container for point-of-interest spawn points, usable as a component.
 */
namespace Game.Missions
{
    public class POISpawnPointsContainer : SpawnPointsContainer<POISpawnPoint>
    {
    }
}
