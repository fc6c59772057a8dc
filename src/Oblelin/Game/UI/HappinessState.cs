/*
 * Five happiness states, from VerySad at 0 to VeryHappy at 4.
 */
namespace Oblelin.Game.UI
{
    public enum HappinessState
    {
        VerySad,
        Sad,
        Neutral,
        Happy,
        VeryHappy
    }
}
