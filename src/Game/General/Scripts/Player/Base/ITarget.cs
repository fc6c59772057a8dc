/*
 * A single query, IsAvailable, returning a bool.
 */
namespace Game.General.Scripts.Player.Base
{
    public interface ITarget
    {
        bool IsAvailable();
    }
}
