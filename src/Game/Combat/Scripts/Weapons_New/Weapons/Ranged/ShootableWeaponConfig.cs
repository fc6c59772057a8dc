/*
 * Abstract weapon config that adds a single serialized bullet (damage source) config to
 * BaseWeaponConfig<T>.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Weapons.Ranged {
  public abstract class ShootableWeaponConfig<T> : BaseWeaponConfig<T> where T : BaseWeaponModel {
    [SerializeField] private DamageSources.BaseDamageSourceConfig m_bulletConfig;

    public DamageSources.BaseDamageSourceConfig BulletConfig => m_bulletConfig;
  }
}
