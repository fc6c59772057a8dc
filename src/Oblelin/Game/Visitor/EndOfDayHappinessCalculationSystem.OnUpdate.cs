using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Character;
using Unity.Entities;

#nullable enable
namespace Oblelin.Game.Visitor
{
  public partial class EndOfDayHappinessCalculationSystem
  {
    /// <summary>
    /// Rebuilds the day's housing report, charges every lodger and pays the total rent to the
    /// player at once.
    /// </summary>
    protected override void OnUpdate()
    {
      Entity housingReportEntity = this.GetSingletonEntity<EndOfDayVisitorHousingData>();
      this.EntityManager.GetBuffer<EndOfDayVisitorHousingData>(housingReportEntity).Clear();
      Entity player = this.GetSingletonEntity<PlayerCharacterComponent>();
      ulong money = 0;
      // The rent's mastery points can level the player up, which adds its stats update to it.
      this.Entities
        .WithoutBurst()
        .WithStructuralChanges()
        .ForEach((Entity entity, ref DynamicBuffer<HappinessChangeData> happinessChangeBuffer, ref DynamicBuffer<SpentMoneyChangeData> spentMoney, in LivingComponent livingComponent) =>
        {
          this.CalculateVisitorHousing(entity, ref happinessChangeBuffer, ref spentMoney, in livingComponent, player, ref money, housingReportEntity);
        }).Run();
      if (money > 0)
        MoneyHelper.TryAddMoney(money);
    }
  }
}
