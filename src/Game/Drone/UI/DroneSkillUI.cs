/*
 * Skill selection slot that shows the current config's icon; a null item or config falls back to
 * the empty-image sprite.
 */
using UnityEngine;

namespace Game.Drone.UI
{
    public class DroneSkillUI : SelectItemUI<ResearchUpgradeableSkillConfig>
    {
        protected override Sprite GetImage(ResearchUpgradeableSkillConfig item)
        {
            return item?.CurrentConfig?.Icon;
        }
    }
}
