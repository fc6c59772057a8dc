/// <summary>
/// Ranged weapon actions: a projectile, the zero default, or a ray.
/// </summary>
public enum RangedWeaponActionType
{
    Projectile,
    Ray,
}
