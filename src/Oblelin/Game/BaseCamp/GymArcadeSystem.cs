/*
 * Pays out income on each new day from gyms and arcades used by visitors and employees. For each
 * such resident, it scans the activity buffer of the building they live at for Arcade or Gym
 * entries. Each match credits the providing building's basic price plus its quality, so several
 * residents of one building add up.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Phase;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    /// <summary>
    /// This runs after quality calculation, so the QualityComponent read below holds the value from
    /// this same update.
    /// </summary>
    [UpdateAfter(typeof(BuildingQualityCalculationSystem))]
    public class GymArcadeSystem : MainThreadSystemBase
    {
        protected override void OnCreate()
        {
            base.OnCreate();
            
            // The system only updates while some entity has a NextDayComponent.
            RequireForUpdate(EntityManager.CreateEntityQuery(ComponentType.ReadOnly<NextDayComponent>()));
        }

        private bool TryGetBasicPrice(Entity entity, out int basicPrice)
        {
            // Arcade is checked first, so a building with both components is priced as an arcade.
            if (EntityManager.HasComponent<ArcadeBuildingComponent>(entity))
            {
                basicPrice = EntityManager.GetComponentData<ArcadeBuildingComponent>(entity).BasicPrice;
                return true;
            }

            if (EntityManager.HasComponent<GymBuildingComponent>(entity))
            {
                basicPrice = EntityManager.GetComponentData<GymBuildingComponent>(entity).BasicPrice;
                return true;
            }

            basicPrice = 0;
            return false;
        }
        
        protected override void OnUpdate()
        {
            Entities
                .WithoutBurst()
                .WithAny<VisitorTagComponent, EmployeeTagComponent>()
                .ForEach((Entity entity, in LivingComponent livingComponent) =>
                {
                    if (!EntityManager.HasComponent<ActivityComponent>(livingComponent.LivingAt))
                    {
                        return;
                    }
                    
                    DynamicBuffer<ActivityComponent> activities = EntityManager.GetBuffer<ActivityComponent>(livingComponent.LivingAt);

                    for (int i = 0; i < activities.Length; i++)
                    {
                        if(activities[i].ActivityType != Activity.Arcade && activities[i].ActivityType != Activity.Gym) continue;

                        // The price and quality sit on the provider's parent entity, not on the
                        // provider itself.
                        var parent = EntityManager.GetComponentData<Parent>(activities[i].ActivityProvider).Value;
                        
                        if (TryGetBasicPrice(parent, out int basicPrice))
                        {
                            var quality = EntityManager.GetComponentData<QualityComponent>(parent).Value;
                            float bonus = 0;
                                                            
                            // With bonus fixed at 0, the amount is just basicPrice + quality,
                            // rounded: a price of 10 and a quality of 3 add 13.
                            MoneyHelper.TryAddMoney((ulong)math.round((basicPrice + quality) * (1 + bonus)));
                        }
                        else
                        {
                            // A provider parent with neither component pays nothing and is only
                            // logged.
                            Debug.LogError($"Invalid setup for building '{parent}'. it has gym or arcade activity aura," +
                                " but does not have GymBuildingComponent nor ArcadeBuildingComponent");   
                        }
                        
                    }
                }).Run();
        }
    }
}
