/*
 * Component that carries a runtime copy of a weapon's display and combat numbers. Setup copies
 * name, description and tier from a WeaponConfig, together with attack speed, damage range and
 * camera shake for both the primary and the secondary action. The getters then read these copies.
 * Type, prefab, ammo, projectile, range and pierce settings are not copied.
 */
using UnityEngine;

public class WeaponData : MonoBehaviour
{
    /// <summary>
    /// The fields have no initializers, so before Setup runs the numeric fields are zero unless
    /// they were set in the inspector.
    /// </summary>
    [SerializeField] private string m_name;
    [SerializeField] private string m_description;
    [SerializeField] private int m_tier;

    [SerializeField] private float m_primaryAttackSpeed;
    [SerializeField] private int m_primaryMinDamage;
    [SerializeField] private int m_primaryMaxDamage;
    [SerializeField] private float m_primaryCameraShakeIntensity;
    [SerializeField] private float m_primaryCameraShakeDuration;

    [SerializeField] private float m_secondaryAttackSpeed;
    [SerializeField] private int m_secondaryMinDamage;
    [SerializeField] private int m_secondaryMaxDamage;
    [SerializeField] private float m_secondaryCameraShakeIntensity;
    [SerializeField] private float m_secondaryCameraShakeDuration;
    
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

    public float GetPrimaryCameraShakeIntensity()
    {
        return m_primaryCameraShakeIntensity;
    }

    public float GetPrimaryCameraShakeDuration()
    {
        return m_primaryCameraShakeDuration;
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

    public float GetSecondaryCameraShakeIntensity()
    {
        return m_secondaryCameraShakeIntensity;
    }

    public float GetSecondaryCameraShakeDuration()
    {
        return m_secondaryCameraShakeDuration;
    }

    /// <summary>
    /// Every call overwrites all the copied fields from the given config. The config must not be
    /// null, since the first getter call dereferences it. Because the method is virtual, a subclass
    /// can override it, for example to copy more fields.
    /// </summary>
    public virtual void Setup(WeaponConfig weaponConfig)
    {
        m_name = weaponConfig.GetName();
        m_description = weaponConfig.GetDescription();
        m_tier = weaponConfig.GetTier();

        // Each line copies one primary field from the config's primary block; the secondary lines
        // below copy the matching secondary fields in the same order.
        m_primaryAttackSpeed = weaponConfig.GetPrimaryAttackSpeed();
        m_primaryMinDamage = weaponConfig.GetPrimaryMinDamage();
        m_primaryMaxDamage = weaponConfig.GetPrimaryMaxDamage();
        m_primaryCameraShakeIntensity = weaponConfig.GetPrimaryCameraShakeIntensity();
        m_primaryCameraShakeDuration = weaponConfig.GetPrimaryCameraShakeDuration();

        m_secondaryAttackSpeed = weaponConfig.GetSecondaryAttackSpeed();
        m_secondaryMinDamage = weaponConfig.GetSecondaryMinDamage();
        m_secondaryMaxDamage = weaponConfig.GetSecondaryMaxDamage();
        m_secondaryCameraShakeIntensity = weaponConfig.GetSecondaryCameraShakeIntensity();
        m_secondaryCameraShakeDuration = weaponConfig.GetSecondaryCameraShakeDuration();
    }
}
