/*
 * Enum with a single value, Aim, which is also its default.
 */
namespace Game.General.Scripts.Player
{
    public enum IKState
    {
        Aim,
    }
}
