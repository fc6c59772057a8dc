public enum RangedWeaponActionType
{
    Projectile
}
