/*
 * Rolls loot from drop tables. A percentage roll decides whether a drop happens, then a weighted
 * roll picks which item. CalculateRewards collects every successful roll from a loot table.
 * GenerateMerchantSellList filters entries by requirements, rolls quantity and price multipliers
 * per entry, and applies the research price modifier.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Game.Item;
using Oblelin.Game.Research;
using Oblelin.Game.Visitor;
using UnityEngine;

namespace Oblelin.Game.Loot
{
    public static class LootHelper
    {
        /// <summary>
        /// The modifier is a percentage increase: a chance of 20 with modifier 50 gives 20 × 150 /
        /// 100 = 30. The comparison is inclusive, and a chance of 100 or more always succeeds.
        /// </summary>
        public static ItemChance CalculateLootDrop( LootDrop lootDrop, float chanceModifier = 0f )
        {
            // Generate a random value between 0 and 100
            float random = UnityEngine.Random.Range( 0f, 100f );

            // Check if the generated random value is within the loot drop chance
            var chance = lootDrop.LootDropChance * ( 100 + chanceModifier ) / 100f;
            if ( random <= chance )
            {
                return GenerateLootDrop( lootDrop );
            }

            return ItemChance.Empty;
        }

        public static List<ItemQuantity> CalculateRewards( LootTableConfig lootTable )
        {
            var items = new List<ItemQuantity>();
            foreach ( LootDrop lootDrop in lootTable.LootDrops )
            {
                // Rolled with no chance modifier; failed rolls are left out, so the list can be
                // empty.
                ItemQuantity prize = CalculateLootDrop( lootDrop ).Item;
                if ( prize != ItemQuantity.Empty )
                {
                    items.Add( prize );
                }
            }

            return items;
        }

        /// <summary>
        /// The weighted walk subtracts each weight until the remainder fits. With weights 2 and 3,
        /// total 5 and a roll of 3.5: 3.5 &gt; 2, then 1.5 ≤ 3 picks the second item. Empty comes
        /// back only if TotalWeight exceeds the sum of the weights.
        /// </summary>
        private static ItemChance GenerateLootDrop( LootDrop lootDrop )
        {
            // Generate a random weight within the total weight of loot drops
            float random = UnityEngine.Random.Range( 0f, lootDrop.TotalWeight );

            // Select a loot drop based on the random weight
            foreach ( ItemChance itemChance in lootDrop.ItemChance )
            {
                if ( random <= itemChance.ItemWeight )
                {
                    return itemChance;
                }

                random -= itemChance.ItemWeight;
            }

            return ItemChance.Empty;
        }

        public static List<ItemQuantityRange> GenerateMerchantSellList( List<MerchantDrop> merchantDropTable )
        {
            var itemQuantityRanges = new List<ItemQuantityRange>();
            // Fetched once and applied to every item in the list.
            var priceMultiplier = ResearchEffectGetter<MerchantPriceModifierComponent>.GetModifier();
            
            foreach ( MerchantDrop merchantDrop in merchantDropTable )
            {
                // Skip if the requirements are not met
                if ( merchantDrop.Requirement != null && !merchantDrop.Requirement.AreRequirementsMet() )
                {
                    continue;
                }

                // Both multipliers are rolled once per merchant entry and shared by all of its
                // loot drops.
                int quantityMultiplier = merchantDrop.QuantityMutiplierRange.Random;
                float priceMultiplierRange = merchantDrop.PriceMutiplierRange.Random;
                foreach ( LootDrop lootDrop in merchantDrop.LootDrops )
                {
                    ItemChance itemChance = CalculateLootDrop( lootDrop );

                    if ( itemChance != ItemChance.Empty )
                    {
                        var quantity = itemChance.Item.Quantity * quantityMultiplier;
                        var basePrice = (int)(priceMultiplierRange * itemChance.Item.Config.Cost);
                        // Cost 100 with a range roll of 1.2 gives a base of 120; a modifier of
                        // 0.25 then gives 150. Each int cast truncates toward zero.
                        var price = (int)(basePrice * ( 1 + priceMultiplier));

                        ItemQuantity itemQuantity = itemChance.Item;
                        itemQuantity.Quantity = quantity;
                        ItemQuantityRange itemQuantityRange =
                            new ItemQuantityRange( itemQuantity, 1, quantity, basePrice, price );

                        itemQuantityRanges.Add( itemQuantityRange );
                    }
                }
            }

            return itemQuantityRanges;
        }
    }
}
