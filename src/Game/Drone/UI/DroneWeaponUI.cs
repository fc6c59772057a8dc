/*
 * Weapon selection slot that shows the current config's combat HUD icon, or the empty-image sprite
 * when there is none.
 */
using UnityEngine;

namespace Game.Drone.UI
{
    public class DroneWeaponUI : SelectItemUI<ResearchUpgradeableWeaponConfig>
    {
        protected override Sprite GetImage(ResearchUpgradeableWeaponConfig item)
        {
            return item?.CurrentConfig?.CombatHUDIcon;
        }
    }
}
