public enum OldWeaponType
{
    Sword,
    Bow,
    SMG,
}
