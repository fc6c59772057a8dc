/*
 * Callback pair invoked on entering and exiting a CreatureMotionType animation state.
 */
namespace Oblelin.Game.AI
{
    public interface ICreatureAnimationStateHandler
    {
        void OnStateEnter(CreatureMotionType motionType);
        void OnStateExit(CreatureMotionType motionType);
    }
}
