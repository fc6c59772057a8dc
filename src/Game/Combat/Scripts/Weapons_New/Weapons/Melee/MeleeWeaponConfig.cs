/*
 * Abstract base for melee weapon configs; it adds nothing to BaseWeaponConfig<T>.
 */
using Game.Combat.Scripts.Weapons_New.DamageDealers;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Weapons.Melee {
  public abstract class MeleeWeaponConfig<T> : BaseWeaponConfig<T> where T : BaseWeaponModel {
 
  }
}
