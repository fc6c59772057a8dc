/*
 * Five-step happiness change scale from sharp gain to sharp loss; None sits in the middle at 2.
 */
namespace Oblelin.Game.UI
{
    public enum HappinessChange
    {
        SharpAdd,
        MildAdd,
        None,
        MildReduction,
        SharpReduction
    }
}
