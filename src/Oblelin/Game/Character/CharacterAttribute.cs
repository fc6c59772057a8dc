/*
 * Six attributes with explicit values 0 to 5, so reordering the members does not change their
 * numbers.
 */
namespace Oblelin.Game.Character;

public enum CharacterAttribute
{
    Security=0,
    Engineering=1,
    Science=2,
    Medical=3,
    Piloting=4,
    Social=5,
}
