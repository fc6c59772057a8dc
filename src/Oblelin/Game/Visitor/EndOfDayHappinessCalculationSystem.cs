/*
 * Records each visitor's nightly housing at the end of the day: what the stay cost, which house
 * and room it was, and any happiness it gives. The system runs only while both a NextDayComponent
 * singleton and an EndOfDayVisitorHousingData singleton exist. It creates the second one itself on
 * creation and destroys it when torn down. CalculateVisitorHousing charges visitors who are not
 * employees, adds the charge to the spent-money buffer and to the running money total, awards
 * Service mastery points for it and appends a report entry. A positive living happiness is queued
 * as a happiness change scaled by the zone's energy supply rate, ordered after VisitorAssignSystem
 * and before HappinessChangeSystem.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.Serialization;
using Oblelin.Game.Character;
using Oblelin.Game.Energy;
using Oblelin.Game.Phase;
using Game.Character.Scripts.Mastery;
using Unity.Entities;
using Unity.Mathematics;

#nullable enable
namespace Oblelin.Game.Visitor
{
  [UpdateBefore(typeof (HappinessChangeSystem))]
  [UpdateAfter(typeof (VisitorAssignSystem))]
  public partial class EndOfDayHappinessCalculationSystem : SystemBase
  {
    private const NonCombatMasteryType MASTERY_TYPE = NonCombatMasteryType.Service;

    protected override void OnCreate()
    {
      base.OnCreate();
      // OnUpdate is skipped unless both singletons exist; the housing-report singleton comes from
      // the entity created just below.
      base.RequireSingletonForUpdate<NextDayComponent>();
      base.RequireSingletonForUpdate<EndOfDayVisitorHousingData>();
      Entity entity = this.EntityManager.CreateEntity();
      // The entity carries SaveEntityComponent next to the empty report buffer that
      // CalculateVisitorHousing fills each evening.
      this.EntityManager.AddComponent<SaveEntityComponent>(entity);
      this.EntityManager.AddBuffer<EndOfDayVisitorHousingData>(entity);
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();
      // The check lets GetSingletonEntity run only when a report entity still exists.
      if (!this.HasSingleton<EndOfDayVisitorHousingData>())
        return;
      Entity singletonEntity = this.GetSingletonEntity<EndOfDayVisitorHousingData>();
      this.EntityManager.DestroyEntity(singletonEntity);
    }

    private void DispatchMasteryPoints(Entity building, int price)
    {
      // Employees reach this point with price 0, so they award no points; modified prices that
      // come out zero or negative are skipped too.
      if (price <= 0)
        return;
      Entity singletonEntity = this.GetSingletonEntity<PlayerCharacterComponent>();
      (Entity, NonCombatMasteryType, float) valueTuple = (singletonEntity, NonCombatMasteryType.Service, (float) price);
      EventBus.Broadcast(MasteryEvents.NONCOMBAT_MASTERY_POINTS_RECEIVED, valueTuple, singletonEntity);
      NonCombatMasteryHelper.DispatchMasteryPointsToStaff(building, NonCombatMasteryType.Service, price);
    }

    private void CalculateVisitorHousing(
      Entity entity,
      ref DynamicBuffer<HappinessChangeData> happinessChangeBuffer,
      ref DynamicBuffer<SpentMoneyChangeData> spentMoney,
      in LivingComponent livingComponent,
      Entity player,
      ref ulong money,
      Entity housingReportEntity)
    {
      Entity livingAt = livingComponent.LivingAt;
      Entity livingAtRoom = livingComponent.LivingAtRoom;
      int livingHappiness = EconomyUtils.GetLivingHappiness(livingAt, livingAtRoom);
      ulong price = 0;
      // Employees live free: price stays 0 and nothing is added to spentMoney or money, but a
      // report entry with Price 0 is still written below.
      if (!this.EntityManager.HasComponent<EmployeeTagComponent>(entity))
      {
        price = EconomyUtils.GetLivingPrice(livingAt, livingAtRoom);
        price = (ulong) NonCombatMasteryHelper.ModifyServicePrice(player, livingAt, (int) price);
        spentMoney.Add(new SpentMoneyChangeData() { Value = (int) price });
        money += price;
      }
      this.DispatchMasteryPoints(livingAt, (int) price);
      DynamicBuffer<EndOfDayVisitorHousingData> buffer = this.EntityManager.GetBuffer<EndOfDayVisitorHousingData>(housingReportEntity);
      buffer.Add(new EndOfDayVisitorHousingData()
      {
        Visitor = entity,
        House = livingAt,
        Room = livingAtRoom,
        Price = price
      });
      // Negative happiness is clamped and then dropped; for example, -3 becomes 0, the method
      // returns, and no change is queued.
      livingHappiness = math.max(livingHappiness, 0);
      if (livingHappiness <= 0)
        return;
      ConfigId zone = this.EntityManager.GetSharedComponentData<ZoneComponent>(livingAt).Zone;
      float zoneEnergySupplyRate = ECS.GetExistingSystem<EnergySystemGroup>().GetZoneEnergySupplyRate(zone);
      happinessChangeBuffer.Add(new HappinessChangeData()
      {
        Value = livingHappiness,
        Modifier = zoneEnergySupplyRate
      });
    }
  }
}
