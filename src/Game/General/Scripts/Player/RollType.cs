/*
 * NONE is 0, the default value; REGULAR and POWER follow.
 */
namespace Game.General.Scripts.Player
{
    public enum RollType
    {
        NONE,
        REGULAR,
        POWER,
    }
}
