/*
 * Enum of six AI character classes, with implicit ordinals from 0.
 */
namespace Oblelin.Game.AI
{
    public enum AICharacterClass
    {
        Beach,
        Mountain,
        Poison,
        Desert,
        Snow,
        Dungeon
    }
}
