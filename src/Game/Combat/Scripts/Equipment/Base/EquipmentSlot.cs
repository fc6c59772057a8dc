/*
 * Eight equipment slots, numbered 0 to 7 in declaration order, with PrimaryWeapon first.
 */
namespace Game.Combat.Scripts.Equipment.Base
{
    public enum EquipmentSlot
    {
        PrimaryWeapon,
        SecondaryWeapon,
        Armor,
        Helmet,
        Backpack,
        Artifact,
        PrimaryAccessory,
        SecondaryAccessory
    }
}
