/*
 * Stats entry that shows the resource node rare drop research modifier in its default string form
 * followed by a percent sign, without rounding or a sign change.
 */
using Oblelin.Game.Research;
using Game.Harvesting.Scripts;
using UnityEngine;

namespace Game.Drone.UI
{
    [CreateAssetMenuAttribute(fileName = "ResourceRareDropChanceStatsGetter", menuName = "Drone/StatsGetter/ResourceRareDropChanceStatsGetter")]
    public class ResourceRareDropChanceStatsGetter : StatsGetterBase
    {
        public override string StatsName => "Extra Resource Rare Drop Chance";

        public override string StatsValue => $"{ResearchEffectGetter<ResourceNodeRareDropModifierComponent>.GetModifier()}%";
    }
}
