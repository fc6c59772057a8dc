/*
 * Fills the mastery collection with one entry for each value of the non-combat mastery enum,
 * skipping none.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Game.Character.Scripts.Mastery;

namespace Oblelin.Game.UI
{
    public class NonCombatMasteriesView : MasteryCollectionView<NonCombatMastery, NonCombatMasteryType>
    {
        protected override IEnumerable<NonCombatMasteryType> GetDataTypes()
        {
            return EnumTraits<NonCombatMasteryType>.Values;
        }
    }
}
