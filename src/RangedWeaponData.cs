/*
 * Holds a ranged weapon's settings for its primary and secondary actions: ammo, action type and
 * prefab, impact type, pierce damage reduction, speed and range. Setup runs the base setup first
 * and then copies every value from a WeaponConfig, replacing whatever was serialized. The getters
 * expose the stored values.
 */
using UnityEngine;

public class RangedWeaponData : WeaponData
{
    [SerializeField] private int m_maxAmmo;
    [SerializeField] private RangedWeaponActionType m_primaryRangedWeaponActionType;
    [SerializeField] private GameObject m_primaryRangedWeaponActionPrefab;
    [SerializeField] private RangedWeaponImpactType m_primaryRangedWeaponImpactType;
    /// <summary>
    /// This is a percentage when passed as the reduction per hit to ProjectileLogic.Setup, where 20
    /// lowers 30 damage to 24. The 20 default holds only until Setup overwrites it.
    /// </summary>
    [SerializeField] private float m_primaryPierceDamageReductionPerHit = 20f;
    [SerializeField] private float m_primarySpeed;
    /// <summary>
    /// When passed to ProjectileLogic.Setup, the range is divided by the speed to give the
    /// projectile's lifetime, and 0 means no timed destroy.
    /// </summary>
    [SerializeField] private float m_primaryRange;
    [SerializeField] private RangedWeaponActionType m_secondaryRangedWeaponActionType;
    [SerializeField] private GameObject m_secondaryRangedWeaponActionPrefab;
    [SerializeField] private RangedWeaponImpactType m_secondaryRangedWeaponImpactType;
    [SerializeField] private float m_secondaryPierceDamageReductionPerHit = 20f;
    [SerializeField] private float m_secondarySpeed;
    [SerializeField] private float m_secondaryRange;

    public int GetMaxAmmo() => m_maxAmmo;
    public RangedWeaponActionType GetPrimaryRangedWeaponActionType() => m_primaryRangedWeaponActionType;
    public GameObject GetPrimaryRangedWeaponActionPrefab() => m_primaryRangedWeaponActionPrefab;
    public RangedWeaponImpactType GetPrimaryRangedWeaponImpactType() => m_primaryRangedWeaponImpactType;
    public float GetPrimaryPierceDamageReductionPerHit() => m_primaryPierceDamageReductionPerHit;
    public float GetPrimarySpeed() => m_primarySpeed;
    public float GetPrimaryRange() => m_primaryRange;
    public RangedWeaponActionType GetSecondaryRangedWeaponActionType() => m_secondaryRangedWeaponActionType;
    public GameObject GetSecondaryRangedWeaponActionPrefab() => m_secondaryRangedWeaponActionPrefab;
    public RangedWeaponImpactType GetSecondaryRangedWeaponImpactType() => m_secondaryRangedWeaponImpactType;
    public float GetSecondaryPierceDamageReductionPerHit() => m_secondaryPierceDamageReductionPerHit;
    public float GetSecondarySpeed() => m_secondarySpeed;
    public float GetSecondaryRange() => m_secondaryRange;

    public override void Setup(WeaponConfig weaponConfig)
    {
        base.Setup(weaponConfig);

        // Every field is overwritten from here on, so values set in the inspector are replaced
        // once Setup runs with a config.
        m_maxAmmo = weaponConfig.GetMaxAmmo();
        m_primaryRangedWeaponActionType = weaponConfig.GetPrimaryRangedWeaponActionType();
        m_primaryRangedWeaponActionPrefab = weaponConfig.GetPrimaryRangedWeaponActionPrefab();
        m_primaryRangedWeaponImpactType = weaponConfig.GetPrimaryRangedWeaponImpactType();
        m_primaryPierceDamageReductionPerHit = weaponConfig.GetPrimaryPierceDamageReductionPerHit();
        // The config's projectile-speed getters feed the fields named m_primarySpeed and
        // m_secondarySpeed.
        m_primarySpeed = weaponConfig.GetPrimaryProjectileSpeed();
        m_primaryRange = weaponConfig.GetPrimaryRange();
        m_secondaryRangedWeaponActionType = weaponConfig.GetSecondaryRangedWeaponActionType();
        m_secondaryRangedWeaponActionPrefab = weaponConfig.GetSecondaryRangedWeaponActionPrefab();
        m_secondaryRangedWeaponImpactType = weaponConfig.GetSecondaryRangedWeaponImpactType();
        m_secondaryPierceDamageReductionPerHit = weaponConfig.GetSecondaryPierceDamageReductionPerHit();
        m_secondarySpeed = weaponConfig.GetSecondaryProjectileSpeed();
        m_secondaryRange = weaponConfig.GetSecondaryRange();
    }
}
