/*
 * Receives its current float distance to the player.
 */
namespace Oblelin.Game.UI
{
    public interface IPlayerDistanceMarker
    {
        void ReceiveDistanceToPlayer(float distance);
    }
}
