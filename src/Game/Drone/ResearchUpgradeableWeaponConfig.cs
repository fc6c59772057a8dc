/*
 * Asset that selects which weapon config is current from research progress.
 */
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Game.Drone
{
  [CreateAssetMenu(fileName = "ResearchUpgradeableWeaponConfig", menuName = "Drone/ResearchUpgradeableWeaponConfig", order = 0)]
  public class ResearchUpgradeableWeaponConfig : ResearchUpgradeableConfig<BaseWeaponConfig>
  {
  }
}
