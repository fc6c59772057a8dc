/// <summary>
/// Ranged weapon hit behaviours: DestroyOnHit, the zero default, or Piercing.
/// </summary>
public enum RangedWeaponImpactType
{
    DestroyOnHit,
    Piercing,
}
