/*
 * Computes housing values from building and room components: the happiness that living in a room
 * gives, and the rent the room charges.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Serialization;
using Oblelin.Game;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.Economy;
using Oblelin.Game.Energy;
using Oblelin.Game.Item;
using Oblelin.Game.Research;
using Game.Character.Scripts.Mastery;
using Unity.Entities;
using UnityEngine;

public static class EconomyUtils
{
    public static int GetLivingHappiness(Entity buildingEntity, Entity roomEntitiy)
    {
        float powerRate = ECS.Get<EnergySupplyRateComponent>(buildingEntity).Value;
        // Room quality is scaled by the building's power supply rate and truncated toward zero.
        // For example, quality 10 at rate 0.75 gives 7.
        return (int)(ECS.Get<QualityComponent>(roomEntitiy).Value * powerRate);
    }

    public static ulong GetLivingPrice(Entity buildingEntity, Entity roomEntitiy)
    {
        int the_basic_price = ECS.Get<HousingComponent>(buildingEntity).BasicPrice;
        int the_building_quality = ECS.Get<QualityComponent>(buildingEntity).Value;
        int the_room_quality = ECS.Get<QualityComponent>(roomEntitiy).Value;
        float the_power_rate = ECS.Get<EnergySupplyRateComponent>(buildingEntity).Value;
        float the_research_income_increase = ResearchEffectGetter<IncomeModifierComponent>.GetModifier();
        float the_happiness = HappinessUtils.GetHappinessBonusFromEmployees(buildingEntity);
        Entity the_player = Singleton<GameData>.Instance.PlayerEntity;

        // Example: basic price 10, qualities 3 and 2, research modifier 0.2, power rate 1 and
        // happiness bonus 0.5 give 10*5*1.2*1*1.5 = 90. That price is then adjusted through the
        // player's non-combat mastery before the cast to ulong.
        int price = Mathf.RoundToInt(the_basic_price
            * (the_building_quality + the_room_quality)
            * (1 + the_research_income_increase)
            * the_power_rate
            * (1 + the_happiness));
        return (ulong)NonCombatMasteryHelper.ModifyServicePrice(the_player, buildingEntity, price);
    }
}
