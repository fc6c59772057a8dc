/*
 * Asset describing a pistol with two fire modes, primary and secondary. Each mode has its own
 * damage dealer and bullet configs, action mode, cooldown, dynamic cooldown rate, recoil flag,
 * capacity cost and damage data. The asset also holds reload, aim and general movement factors,
 * heat and overheat tuning, capacity and a graph config. Create hands this asset to a new
 * PistolWeapon, and every value is exposed through a getter.
 */
using System;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Weapons.Ranged {
  [CreateAssetMenu(fileName = "PistolWeaponConfig", menuName = "Weapons/PistolWeaponConfig", order = 0)]
  public class PistolWeaponConfig : HumanoidWeaponConfig<ShootableWeaponModel> {
    #region Config
    [SerializeField] private BaseDamageDealerConfig m_primaryDamageDealerConfig;
    [SerializeField] private DamageSources.BaseDamageSourceConfig m_primaryBulletConfig;
    #region Primary variables
    /// <summary>
    /// Returns the asset's own serialized instance, not a copy, so accumulating on it changes state
    /// shared by every user of this asset; the DynamicCooldownRate copy constructor gives an
    /// independent instance.
    /// </summary>
    public DynamicCooldownRate PrimaryCooldownRate => m_primaryCooldownRate;
    public DamageDataHandler PrimaryDamageDataHandler => m_primaryDamageDataHandler;
    
    /// <summary>
    /// Move factors are limited to 0..1 in the inspector.
    /// </summary>
    [SerializeField] [Range(0.0f, 1.0f)] private float m_primaryMoveFactor = 1.0f;
    [SerializeField] private ActionMode m_primaryMode;
    [SerializeField] [Min(0)] private float m_primaryCooldown; // In seconds
    [SerializeField] private DynamicCooldownRate m_primaryCooldownRate;
    [SerializeField] private bool m_primaryRecoilEnabled = true;
    [SerializeField] [Min(0)] private int m_primaryCapacityCost;
    /// <summary>
    /// Initialized inline so a newly created asset has a handler rather than null.
    /// </summary>
    [SerializeField] private DamageDataHandler m_primaryDamageDataHandler = new DamageDataHandler();
    #endregion Primary variables

    [SerializeField] private BaseDamageDealerConfig m_secondaryDamageDealerConfig;
    [SerializeField] private DamageSources.BaseDamageSourceConfig m_secondaryBulletConfig;
    #region Secondary variables
    [SerializeField] [Range(0.0f, 1.0f)] private float m_secondaryMoveFactor = 1.0f;
    [SerializeField] private ActionMode m_secondaryMode;
    [SerializeField] [Min(0)] private float m_secondaryCooldown; // In seconds
    /// <summary>
    /// The shared-instance rule of the primary rate applies here too, through
    /// SecondaryCooldownRate.
    /// </summary>
    [SerializeField] private DynamicCooldownRate m_secondaryCooldownRate;
    [SerializeField] private bool m_secondaryRecoilEnabled = true;
    [SerializeField] [Min(0)] private int m_secondaryCapacityCost;
    [SerializeField] private DamageDataHandler m_secondaryDamageDataHandler = new DamageDataHandler();
    #endregion Secondary variables

    #region Move variables
    [SerializeField] [Range(0.0f, 1.0f)] private float m_reloadMoveFactor = 1.0f;
    /// <summary>
    /// Reload phase durations are kept at 0.02s or more in the inspector.
    /// </summary>
    [SerializeField] [Min(0.02f)] private float m_reloadStartDuration = 0.5f;
    [SerializeField] [Min(0.02f)] private float m_reloadEndDuration = 0.5f;
    [SerializeField] private SoundEvent m_reloadEvent;
    [SerializeField] [Range(0.0f, 1.0f)] private float m_aimMoveFactor = 1.0f;
    [SerializeField] [Range(0.0f, 1.0f)] private float m_generalMoveFactor = 1.0f;
    #endregion Move variables

    #region Heat variables
    /// <summary>
    /// Per-mode heat gain is limited to 0..1; the reduction rates and the cooldowns are limited
    /// only to non-negative values.
    /// </summary>
    [SerializeField] [Range(0.0f, 1.0f)] private float m_primaryHeatAccumulationRate;
    [SerializeField] [Range(0.0f, 1.0f)] private float m_secondaryHeatAccumulationRate;
    [SerializeField] [Min(0)] private float m_heatReductionRate;
    [SerializeField] [Min(0)] private float m_overheatReductionRate;
    [SerializeField] [Min(0)] private float m_heatShotCooldown;
    [SerializeField] [Min(0)] private float m_heatOverheatCooldown;
    [SerializeField] private SoundEvent m_overheatStartEvent;
    [SerializeField] private SoundEvent m_overheatEndEvent;
    [SerializeField] private VFX.UserManagedVfxNullable m_overheatVisualEffect;
    #endregion Heat variables

    /// <summary>
    /// Capacity is at least 1 in the inspector, while the gun-down cooldown has no lower bound.
    /// </summary>
    [SerializeField] [Min(1)] private int m_capacity;
    [SerializeField] private float m_gunDownCooldown;

    [SerializeField] private Engine.NGraph.Runtime.NGraphConfig m_graphConfig;

    /// <summary>
    /// Uses the raw BaseMin and BaseMax, not the sorted bounds: a 0.5s cooldown with bounds 1 and 2
    /// shows 0.25s as Max and 0.5s as Min. A zero bound cannot be entered in the inspector because
    /// of DynamicCooldownRate's 0.01 minimum.
    /// </summary>
    private string PrimaryDebugInfo =>
        $"Primary Max cooldown = {m_primaryCooldown / m_primaryCooldownRate.BaseMax}s\n" +
        $"Primary Min cooldown = {m_primaryCooldown / m_primaryCooldownRate.BaseMin}s";

    /// <summary>
    /// Reads the secondary rate through its property; the arithmetic is the same as in the primary
    /// readout.
    /// </summary>
    private string SecondaryDebugInfo =>
        $"Secondary Max cooldown = {m_secondaryCooldown / SecondaryCooldownRate.BaseMax}s\n" +
        $"Secondary Min cooldown = {m_secondaryCooldown / SecondaryCooldownRate.BaseMin}s";
    #endregion Config
    
    #region Exposed config
    public DynamicCooldownRate SecondaryCooldownRate => m_secondaryCooldownRate;
    public DamageDataHandler SecondaryDamageDataHandler => m_secondaryDamageDataHandler;

    public ActionMode PrimaryMode => m_primaryMode;
    public ActionMode SecondaryMode => m_secondaryMode;

    public Engine.NGraph.Runtime.NGraphConfig GraphConfig => m_graphConfig;

    public BaseDamageDealerConfig PrimaryDamageDealerConfig => m_primaryDamageDealerConfig;
    public DamageSources.BaseDamageSourceConfig PrimaryBulletConfig => m_primaryBulletConfig;
    public BaseDamageDealerConfig SecondaryDamageDealerConfig => m_secondaryDamageDealerConfig;
    public DamageSources.BaseDamageSourceConfig SecondaryBulletConfig => m_secondaryBulletConfig;
    public float PrimaryCooldown => m_primaryCooldown;
    public float SecondaryCooldown => m_secondaryCooldown;
    public int Capacity => m_capacity;
    public float GunDownCooldown => m_gunDownCooldown;
    public int PrimaryCapacityCost => m_primaryCapacityCost;
    public int SecondaryCapacityCost => m_secondaryCapacityCost;
    
    public float PrimaryMoveFactor => m_primaryMoveFactor;
    public float SecondaryMoveFactor => m_secondaryMoveFactor;
    public float GeneralMoveFactor => m_generalMoveFactor;
    public float ReloadMoveFactor => m_reloadMoveFactor;
    public float AimMoveFactor => m_aimMoveFactor;
    
    public float ReloadStartDuration => m_reloadStartDuration;
    public float ReloadEndDuration => m_reloadEndDuration;
    public float PrimaryHeatAccumulationRate => m_primaryHeatAccumulationRate;
    public float SecondaryHeatAccumulationRate => m_secondaryHeatAccumulationRate;
    public float HeatReductionRate => m_heatReductionRate;
    public float OverheatReductionRate => m_overheatReductionRate;
    public float HeatShotCooldown => m_heatShotCooldown;
    public float HeatOverheatCooldown => m_heatOverheatCooldown;
    
    public SoundEvent OverheatStartEvent => m_overheatStartEvent;
    public SoundEvent OverheatEndEvent => m_overheatEndEvent;
    public VFX.UserManagedVfxNullable OverheatVisualEffect => m_overheatVisualEffect;
    public SoundEvent ReloadEvent => m_reloadEvent;
    public bool PrimaryRecoilEnabled => m_primaryRecoilEnabled;
    public bool SecondaryRecoilEnabled => m_secondaryRecoilEnabled;
    #endregion Exposed config
    
    /// <summary>
    /// Passes this asset itself, so the weapon reads these values rather than copies made here.
    /// </summary>
    public override BaseWeapon Create() => new PistolWeapon(this);

    /// <summary>
    /// Adds nothing beyond the base serialization hook.
    /// </summary>
    protected override void OnBeforeSerialize() {
      base.OnBeforeSerialize();
    }
  }
}
