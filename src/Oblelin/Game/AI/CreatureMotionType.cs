/*
 * Motion states a creature's animation can be in, from walking to death.
 */
namespace Oblelin.Game.AI
{
    public enum CreatureMotionType
    {
        Walk,
        Run,
        Death,
        Sleep,
        Idle,
        FLOAT
    }
}
