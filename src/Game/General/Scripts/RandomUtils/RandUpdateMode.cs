/*
 * Three modes; SuccessPity is 0, so it is the default.
 */
namespace Game.General.Scripts.RandomUtils
{
    public enum RandUpdateMode
    {
        SuccessPity,
        FailurePity,
        ConstantDelta,
    }
}
