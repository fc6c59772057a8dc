/*
 * A single value, PlayerSpawned, which is also the default.
 */
namespace Game.Tutorials
{
    public enum GameEventType
    {
        PlayerSpawned,
    }
}
