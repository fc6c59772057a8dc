/*
 * Applies queued happiness changes to visitors and employees. Each buffered entry's value times
 * modifier is added to the entity's happiness, and the buffer is then emptied. Only chunks whose
 * change buffer was written since the last run are processed.
 */
using Oblelin.Engine.GeneralECS.Common;

using Unity.Entities;
using Unity.Mathematics;

[UpdateAfter(typeof(EmployeeHappinessSystem))]
public partial class HappinessChangeSystem : MainThreadSystemBase
{
    protected override void OnUpdate()
    {
        Entities
            .WithAny<VisitorTagComponent, EmployeeTagComponent>()
            .WithChangeFilter<HappinessChangeData>()
            .ForEach((Entity entity, ref HappinessComponent happiness, ref DynamicBuffer<HappinessChangeData> happinessChangeBuffer) =>
            {
                for (int i = 0; i < happinessChangeBuffer.Length; i++)
                {
                    HappinessChangeData happinessChangeData = happinessChangeBuffer[i];
                    // The product is truncated to an int and floored at zero, so entries can only
                    // raise happiness. For example, 10 × 0.35 adds 3. No upper limit is applied
                    // here.
                    happiness.Value += math.max(0, (int)(happinessChangeData.Value * happinessChangeData.Modifier));
                }

                // Clearing stops the same entries from being applied again on a later update.
                happinessChangeBuffer.Clear();
            })
            .WithoutBurst()
            .Run();
    }
}
