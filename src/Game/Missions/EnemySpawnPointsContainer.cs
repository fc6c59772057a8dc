/*
 * Non-generic container for enemy spawn points, so it can be added as a Unity component.
 */
namespace Game.Missions
{
    public class EnemySpawnPointsContainer : SpawnPointsContainer<EnemySpawnPoint>
    {
    }
}
