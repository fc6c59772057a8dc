/*
 * Stats entry that shows the loot drop chance research modifier in its default string form
 * followed by a percent sign, without rounding or a sign change.
 */
using Oblelin.Game.Loot;
using Oblelin.Game.Research;
using UnityEngine;

namespace Game.Drone.UI
{
    [CreateAssetMenu(fileName = "LootDropChanceStatsGetter", menuName = "Drone/StatsGetter/LootDropChanceStatsGetter")]
    public class LootDropChanceStatsGetter : StatsGetterBase
    {
        public override string StatsName => "Extra Loot Drop Chance";
        public override string StatsValue => $"{ResearchEffectGetter<LootDropChanceModifierComponent>.GetModifier()}%";
    }
}
