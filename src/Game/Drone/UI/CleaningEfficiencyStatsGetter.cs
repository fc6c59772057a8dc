/*
 * Stats entry that shows the cleanup cost research modifier as a whole number with its sign
 * flipped.
 */
using Oblelin.Game.Research;
using Game.Harvesting.Scripts;
using UnityEngine;

namespace Game.Drone.UI
{
    [CreateAssetMenu(fileName = "CleaningEfficiencyStatsGetter", menuName = "Drone/StatsGetter/CleaningEfficiencyStatsGetter")]
    public class CleaningEfficiencyStatsGetter : StatsGetterBase
    {
        public override string StatsName => "Cleaning Efficiency";
        /// <summary>
        /// The cast truncates before the negation, so a modifier of -15.7 becomes -15 and is shown
        /// as 15.
        /// </summary>
        public override string StatsValue => (-(int)ResearchEffectGetter<CleanupCostModifierComponent>.GetModifier()).ToString();
    }
}
