using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Game.Research.UnlockRequirement;
using UnityEngine;

namespace Oblelin.Game.Loot
{
    /// <summary>
    /// One entry of a merchant's sell table: loot drops rolled for the offer, with quantity and
    /// price multipliers rolled once per entry. An entry whose requirement is not met is skipped;
    /// no requirement means always offered.
    /// </summary>
    [Serializable]
    public class MerchantDrop
    {
        [SerializeField] private List<LootDrop> m_lootDrops = new List<LootDrop>();
        [SerializeField] private SerializedRangeInt m_quantityMutiplierRange = new SerializedRangeInt { Min = 1, Max = 1 };
        [SerializeField] private RangeFloat m_priceMutiplierRange = new RangeFloat(1f, 1f);
        [SerializeReference] private IUnlockRequirement m_requirement;

        public List<LootDrop> LootDrops => m_lootDrops;
        public SerializedRangeInt QuantityMutiplierRange => m_quantityMutiplierRange;
        public RangeFloat PriceMutiplierRange => m_priceMutiplierRange;
        public IUnlockRequirement Requirement => m_requirement;
    }
}
