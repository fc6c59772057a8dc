/*
 * Melee weapon model; RequireComponent makes Unity keep a Collider alongside it.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Weapons.Melee {
  [RequireComponent(typeof(Collider))]
  public class MeleeWeaponModel : BaseWeaponModel {
    
  }
}
