/*
 * Holds a weapon's settings as a database asset and exposes them through plain getters, plus a few
 * checks derived from the stored enums. Type, name, description, tier, prefab and max ammo are
 * shared by the whole weapon. The action, impact, pierce, speed, damage, range and camera shake
 * values come in separate primary and secondary copies. WeaponData.Setup copies only part of these
 * values into a component.
 */
using Oblelin.Engine.Database;
using UnityEngine;

/// <summary>
/// Designer-authored weapon settings asset, created from the Oblelin/Config/Weapons menu. Each
/// weapon has a primary and a secondary action block, and each block holds the same set of fields.
/// </summary>
[System.Serializable]
[CreateAssetMenu(fileName = "WeaponConfig", menuName = "Oblelin/Config/Weapons")]
public class WeaponConfig : DatabaseObject
{
    /// <summary>
    /// This attribute lets assets that stored this value under the name m_weaponType still load it
    /// into this field.
    /// </summary>
    [UnityEngine.Serialization.FormerlySerializedAs("m_weaponType")]
    [SerializeField] private OldWeaponType m_oldWeaponType;

    [SerializeField] private string m_name = "Weapon Name";
    [SerializeField] private string m_description = "Weapon Description";
    [SerializeField] private int m_tier = 1;

    [SerializeField] private GameObject m_weaponPrefab;

    [SerializeField] private int m_maxAmmo = 20;

    [SerializeField] private RangedWeaponActionType m_primaryRangedWeaponActionType;
    [SerializeField] private GameObject m_primaryRangedWeaponActionPrefab;
    [SerializeField] private RangedWeaponImpactType m_primaryRangedWeaponImpactType;
    /// <summary>
    /// The value is returned unchanged by its getter; IsPrimaryImpactPiercing tells whether the
    /// primary impact type is Piercing.
    /// </summary>
    [SerializeField] private float m_primaryPierceDamageReductionPerHit = 20;
    [SerializeField] private float m_primaryAttackSpeed = 1f;
    /// <summary>
    /// Min and max are stored separately with no check between them; with the defaults the span
    /// runs from 90 to 110.
    /// </summary>
    [SerializeField] private int m_primaryMinDamage = 90;
    [SerializeField] private int m_primaryMaxDamage = 110;
    [SerializeField] private float m_primaryProjectileSpeed = 10f;
    [SerializeField] private float m_primaryRange = 10f;
    [SerializeField] private float m_primaryCameraShakeIntensity = 0.5f;
    [SerializeField] private float m_primaryCameraShakeDuration = 0.15f;

    /// <summary>
    /// The secondary block copies the primary one field for field, defaults included, but the two
    /// are independent, so editing one does not change the other.
    /// </summary>
    [SerializeField] private RangedWeaponActionType m_secondaryRangedWeaponActionType;
    [SerializeField] private GameObject m_secondaryRangedWeaponActionPrefab;
    [SerializeField] private RangedWeaponImpactType m_secondaryRangedWeaponImpactType;
    [SerializeField] private float m_secondaryPierceDamageReductionPerHit = 20;
    [SerializeField] private float m_secondaryAttackSpeed = 1f;
    [SerializeField] private int m_secondaryMinDamage = 90;
    [SerializeField] private int m_secondaryMaxDamage = 110;
    [SerializeField] private float m_secondaryProjectileSpeed = 10f;
    [SerializeField] private float m_secondaryRange = 10f;
    [SerializeField] private float m_secondaryCameraShakeIntensity = 0.5f;
    [SerializeField] private float m_secondaryCameraShakeDuration = 0.15f;


    /// <summary>
    /// Returns the legacy OldWeaponType; IsMeleeWeapon and IsRangedWeapon both derive their answers
    /// from this same field.
    /// </summary>
    public OldWeaponType GetWeaponType()
    {
        return m_oldWeaponType;
    }

    public string GetName()
    {
        return m_name;
    }

    public string GetDescription()
    {
        return m_description;
    }

    public int GetTier()
    {
        return m_tier;
    }

    public GameObject GetWeaponPrefab()
    {
        return m_weaponPrefab;
    }

    public int GetMaxAmmo()
    {
        return m_maxAmmo;
    }

    #region Primary Getters

    /// <summary>
    /// The primary getters return the stored fields as they are, with no clamping or conversion.
    /// </summary>
    public RangedWeaponActionType GetPrimaryRangedWeaponActionType()
    {
        return m_primaryRangedWeaponActionType;
    }

    public GameObject GetPrimaryRangedWeaponActionPrefab()
    {
        return m_primaryRangedWeaponActionPrefab;
    }

    public RangedWeaponImpactType GetPrimaryRangedWeaponImpactType()
    {
        return m_primaryRangedWeaponImpactType;
    }

    public float GetPrimaryPierceDamageReductionPerHit()
    {
        return m_primaryPierceDamageReductionPerHit;
    }

    public float GetPrimaryAttackSpeed()
    {
        return m_primaryAttackSpeed;
    }

    public int GetPrimaryMinDamage()
    {
        return m_primaryMinDamage;
    }

    public int GetPrimaryMaxDamage()
    {
        return m_primaryMaxDamage;
    }

    public float GetPrimaryProjectileSpeed()
    {
        return m_primaryProjectileSpeed;
    }

    public float GetPrimaryRange()
    {
        return m_primaryRange;
    }

    public float GetPrimaryCameraShakeIntensity()
    {
        return m_primaryCameraShakeIntensity;
    }

    public float GetPrimaryCameraShakeDuration()
    {
        return m_primaryCameraShakeDuration;
    }

    #endregion


    #region Secondary Getters

    /// <summary>
    /// The secondary getters behave exactly like the primary ones, each reading its own secondary
    /// field.
    /// </summary>
    public RangedWeaponActionType GetSecondaryRangedWeaponActionType()
    {
        return m_secondaryRangedWeaponActionType;
    }

    public GameObject GetSecondaryRangedWeaponActionPrefab()
    {
        return m_secondaryRangedWeaponActionPrefab;
    }

    public RangedWeaponImpactType GetSecondaryRangedWeaponImpactType()
    {
        return m_secondaryRangedWeaponImpactType;
    }

    public float GetSecondaryPierceDamageReductionPerHit()
    {
        return m_secondaryPierceDamageReductionPerHit;
    }

    public float GetSecondaryAttackSpeed()
    {
        return m_secondaryAttackSpeed;
    }

    public int GetSecondaryMinDamage()
    {
        return m_secondaryMinDamage;
    }

    public int GetSecondaryMaxDamage()
    {
        return m_secondaryMaxDamage;
    }

    public float GetSecondaryProjectileSpeed()
    {
        return m_secondaryProjectileSpeed;
    }

    public float GetSecondaryRange()
    {
        return m_secondaryRange;
    }

    public float GetSecondaryCameraShakeIntensity()
    {
        return m_secondaryCameraShakeIntensity;
    }

    public float GetSecondaryCameraShakeDuration()
    {
        return m_secondaryCameraShakeDuration;
    }

    #endregion

    /// <summary>
    /// Only Sword counts as melee; any other OldWeaponType value returns false.
    /// </summary>
    public bool IsMeleeWeapon()
    {
        return m_oldWeaponType == OldWeaponType.Sword;
    }
    
    /// <summary>
    /// Bow and SMG count as ranged; any value other than Sword, Bow or SMG gets false from both
    /// this check and IsMeleeWeapon.
    /// </summary>
    public bool IsRangedWeapon()
    {
        return m_oldWeaponType == OldWeaponType.Bow || m_oldWeaponType == OldWeaponType.SMG;
    }


    /// <summary>
    /// This is true only for the Projectile action type, and it looks at the primary block alone.
    /// </summary>
    public bool IsPrimaryActionProjectile()
    {
        return m_primaryRangedWeaponActionType == RangedWeaponActionType.Projectile;
    }

    public bool IsSecondaryActionProjectile()
    {
        return m_secondaryRangedWeaponActionType == RangedWeaponActionType.Projectile;
    }

    /// <summary>
    /// This checks the primary impact type only; IsSecondaryImpactPiercing does the same for the
    /// secondary block.
    /// </summary>
    public bool IsPrimaryImpactPiercing()
    {
        return m_primaryRangedWeaponImpactType == RangedWeaponImpactType.Piercing;
    }

    public bool IsSecondaryImpactPiercing()
    {
        return m_secondaryRangedWeaponImpactType == RangedWeaponImpactType.Piercing;
    }
}
