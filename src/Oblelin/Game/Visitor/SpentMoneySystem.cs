/*
 * Adds each entity's pending spend deltas to its SpentMoneyComponent total and then empties the
 * buffer. The UpdateAfter attributes order this after the shop, happiness and cantina systems, so
 * deltas from those systems are counted in the same frame.
 */
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.Cantina;
using Unity.Entities;

namespace Oblelin.Game.Visitor
{
    [UpdateAfter(typeof(ShopFinalizePurchaseSystem))]
    [UpdateAfter(typeof(EndOfDayHappinessCalculationSystem))]
    [UpdateAfter(typeof(CantinaServeFoodSystem))]
    public class SpentMoneySystem : SystemBase
    {
        protected override void OnUpdate()
        {
            Entities
                .WithChangeFilter<SpentMoneyChangeData>()
                .ForEach((Entity entity, ref SpentMoneyComponent spentMoneyComponent,
                    ref DynamicBuffer<SpentMoneyChangeData> spentMoneyChangeBuffer) =>
                {
                    for (var i = 0; i < spentMoneyChangeBuffer.Length; i++)
                    {
                        spentMoneyComponent.Value += spentMoneyChangeBuffer[i].Value;
                    }

                    // Clearing keeps each delta from being counted twice. For example, a total of
                    // 10 with buffer [5, -2] becomes 13 and leaves an empty buffer.
                    spentMoneyChangeBuffer.Clear();
                }).WithoutBurst().Run();
        }
    }
}
