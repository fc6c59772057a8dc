/*
 * Stats entry that shows the loot sucking range research modifier in its default string form, with
 * no unit, rounding or sign change.
 */
using Oblelin.Game.Loot;
using Oblelin.Game.Research;
using UnityEngine;

namespace Game.Drone.UI
{
    [CreateAssetMenu(fileName = "LootSuckingRangeStatsGetter", menuName = "Drone/StatsGetter/LootSuckingRangeStatsGetter")]
    public class LootSuckingRangeStatsGetter : StatsGetterBase
    {
        public override string StatsName => "Extra Loot Sucking Range";
        public override string StatsValue => $"{ResearchEffectGetter<LootSuckyRangeModifierComponent>.GetModifier()}";
    }
}
