/*
 * Stats entry that shows the harvest cost research modifier as a whole number with its sign
 * flipped.
 */
using Oblelin.Game.Research;
using Game.Harvesting.Scripts;
using UnityEngine;

namespace Game.Drone.UI
{
    [CreateAssetMenu(fileName = "HarvestingEfficiencyStatsGetter", menuName = "Drone/StatsGetter/HarvestingEfficiencyStatsGetter")]
    public class HarvestingEfficiencyStatsGetter : StatsGetterBase
    {
        public override string StatsName => "Harvesting Efficiency";
        /// <summary>
        /// Truncation happens before negation: a modifier of -20.4 becomes -20 and is displayed as
        /// 20.
        /// </summary>
        public override string StatsValue => (-(int)ResearchEffectGetter<HarvestCostModifierComponent>.GetModifier()).ToString();
    }
}
