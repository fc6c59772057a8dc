/*
 * Four character screen tabs; Overview is zero and so the default.
 */
namespace Oblelin.Game.Character.UI;

public enum CharacterTab
{
    Overview,
    Equipment,
    Skills,
    Attributes
}
