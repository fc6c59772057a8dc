/*
 * Five non-combat mastery kinds, numbered 0 to 4 in declaration order.
 */
namespace Game.Character.Scripts.Mastery
{
    public enum NonCombatMasteryType
    {
        Production,
        Research,
        Extraction,
        Service,
        Gathering
    }
}
