/*
 * Holds the research income modifier value, plus helpers that scale a base item price by
 * multiplicative bonuses. The shop price combines the research income modifier with the economy
 * config's shop bonus. The building overload then passes that result through the player's
 * non-combat mastery service-price adjustment.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Research;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Properties;
using UnityEngine;

namespace Oblelin.Game.BaseCamp.Economy
{
    public struct IncomeModifierComponent : IConfigComponentData, IValueGetter<float>
    {
        [CreateProperty, SerializeField]
        private float m_value;
        public float Value => m_value;
    }

    public static class ItemPriceHelper
    {
        public static int CalcSellingPrice(int itemPrice, int researchBonus, float cumulativeBonus, int quality)
        {
            // Quality is an exponent on the cumulative bonus. For price 100, cumulativeBonus 1.1,
            // quality 2 and researchBonus 0, the result is 100 × 1.21 × 1 = 121 after rounding.
            return (int) math.round(itemPrice * math.pow(cumulativeBonus, quality) * (1 + researchBonus));
        }

        public static int CalcShopSellingPrice(int itemPrice)
        {
            var config = SingletonScriptableObject<EconomyConfig>.Instance;
            float researchBonus = ResearchEffectGetter<IncomeModifierComponent>.GetModifier();
            // The cast truncates rather than rounds. Price 10 with research bonus 0.25 and shop
            // bonus 0.1 gives 13.75, which returns as 13.
            return (int) (itemPrice * (1f + researchBonus) * (1 + config.ShopSellingBouns));
        }

        public static int CalcShopSellingPrice(int itemPrice, Entity building)
        {
            var result = CalcShopSellingPrice(itemPrice);
            var playerEntity = Oblelin.Engine.Singleton<GameData>.Instance.PlayerEntity;
            return (int) global::Game.Character.Scripts.Mastery.NonCombatMasteryHelper.ModifyServicePrice(playerEntity, building, result);
        }
    }
}
