/*
 * Once per update, while a NextDayComponent singleton exists, each employee's happiness moves one
 * step toward a computed target. The target comes from the employee's rarity, living region,
 * assigned job slot and the food it bought. The stepped value is clamped to between zero and the
 * maximum for that rarity. Components for any assigned companion building are queued in a
 * temporary command buffer and applied after the loop. The number of employees at maximum
 * happiness is then sent on the event bus.
 */
using Unity.Burst;
using Unity.Collections;
using Unity.Entities;

using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp.Cantina;
using Oblelin.Game.Phase;
using Oblelin.Game.Happiness;

using UnityEngine;
using Unity.Mathematics;
using Oblelin.Game.BaseCamp;

[UpdateAfter(typeof(CantinaServeFoodSystem))]
public partial class EmployeeHappinessSystem : MainThreadSystemBase
{
    protected override void OnCreate()
    {
        base.OnCreate();

        // Without this requirement the system would not wait for a NextDayComponent singleton
        // before it updates.
        RequireSingletonForUpdate<NextDayComponent>();
    }

    protected override void OnUpdate()
    {
        // Adding components inside the ForEach is deferred to this buffer, which is played back
        // only after iteration finishes.
        EntityCommandBuffer ecb = new EntityCommandBuffer(Allocator.Temp);
        int numberOfMaxHappyEmployees = 0;
        Entities
            .WithAll<EmployeeTagComponent>()
            .ForEach((Entity employeeEntity, ref HappinessComponent happinessComponent, in VisitorRarityComponent visitorRarityComponent, in VisitorBuyFoodComponent visitorBuyFoodComponent) =>
            {
                // Employees with no LivingComponent pass Entity.Null as their region to the target
                // calculation.
                Entity regionEntity = EntityManager.HasComponent<LivingComponent>(employeeEntity)
                    ? EntityManager.GetComponentData<LivingComponent>(employeeEntity).LivingAt
                    : Entity.Null;

                VisitorRarityType rarity = visitorRarityComponent.Value;

                JobSlotReference slot = JobSystemHelper.GetAssignedSlot(employeeEntity);

                float targetHappiness = HappinessUtils.CalculateTargetHappiness(
                    rarity,
                    regionEntity,
                    employeeEntity,
                    slot,
                    visitorBuyFoodComponent.Value,
                    visitorBuyFoodComponent.IsFavourite);

                int maxHappiness = SingletonScriptableObject<HappinessConfig>.Instance.GetMaxHappiness(rarity);

                float happinessDelta = 0;
                int currentHappiness = happinessComponent.Value;

                float stepMultiplier = SingletonScriptableObject<HappinessConfig>.Instance.HappinessStepMultiplier;
                float clampedHappiness = 0;
                // Rising uses a step proportional to the target. For example, with target 80,
                // multiplier 0.25, current 50 and max 100, the delta is 20 and the result is
                // min(70, 80, 100) = 70. Equal values take the falling branch.
                if (targetHappiness > currentHappiness)
                {
                    happinessDelta = targetHappiness * stepMultiplier;
                    clampedHappiness = math.min(math.min(currentHappiness + happinessDelta, targetHappiness), maxHappiness);
                }
                else
                {
                    // Falling uses a step proportional to how far the target sits below the rarity
                    // maximum. For example, with target 40, max 100 and multiplier 0.25, the delta
                    // is -15, so current 70 becomes max(55, 40, 0) = 55.
                    happinessDelta = (targetHappiness - maxHappiness) * stepMultiplier;
                    clampedHappiness = math.max(math.max(currentHappiness + happinessDelta, targetHappiness), 0);
                }

                // The cast truncates the fraction, so 70.9 is stored as 70.
                happinessComponent.Value = (int)math.clamp(clampedHappiness, 0, maxHappiness);

                if (EntityManager.HasComponent<CompanionBuildingAssigningComponent>(employeeEntity))
                {
                    CompanionBuildingAssigningComponent companionBuildingAssigningComponent = EntityManager.GetComponentData<CompanionBuildingAssigningComponent>(employeeEntity);

                    // The companion building gets a QualityCalculateComponent so its quality is
                    // recomputed after this employee's happiness changes.
                    ecb.AddComponent<QualityCalculateComponent>(companionBuildingAssigningComponent.Building);
                }

                // The comparison uses the stored, clamped value, so only employees sitting exactly
                // at the rarity maximum are counted.
                if (happinessComponent.Value == maxHappiness)
                {
                    numberOfMaxHappyEmployees++;
                }
            })
            .WithStructuralChanges()
            .WithoutBurst()
            .Run();

        ecb.Playback(EntityManager);
        ecb.Dispose();
        // The count is dispatched on every update, including when it is zero.
        EventBus.Dispatch(HappinessEvents.ON_MAX_HAPPY_EMPLOYEES_UPDATED, numberOfMaxHappyEmployees);
    }
}
