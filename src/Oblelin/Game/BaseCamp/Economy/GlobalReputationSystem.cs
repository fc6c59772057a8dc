/*
 * Keeps a running global reputation on a saved singleton. Each update adds the integer average of
 * all HappinessComponent values to the stored reputation. OnCreate builds that singleton, which
 * also carries money and save components and persistent id 1. The system runs only while that
 * singleton, a NextDayComponent singleton and at least one happiness entity all exist. It is
 * ordered after EndOfDayHappinessCalculationSystem, so it reads happiness after that system has
 * run.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Serialization;
using Oblelin.Game.Phase;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.BaseCamp.Economy
{
    [UpdateAfter(typeof(Oblelin.Game.Visitor.EndOfDayHappinessCalculationSystem))]
    public class GlobalReputationSystem : SystemBase
    {
        public ulong GlobalReputation => GetSingleton<GlobalReputationComponent>().Value;

        protected override void OnCreate()
        {
            base.OnCreate();

            RequireSingletonForUpdate<GlobalReputationComponent>();
            RequireSingletonForUpdate<NextDayComponent>();

            // Requiring a non-empty happiness query keeps the division by the array length below
            // from ever seeing zero.
            RequireForUpdate(EntityManager.CreateEntityQuery(ComponentType.ReadOnly<HappinessComponent>()));

            var singletonEntity = EntityManager.CreateEntity(ComponentType.ReadWrite<GlobalReputationComponent>(),
                ComponentType.ReadWrite<MoneyComponent>(),
                ComponentType.ReadWrite<SaveEntityComponent>());
            EntityManager.AddComponentData(singletonEntity, new PersistentEntityComponent{Id = 1});
        }

        protected override void OnUpdate()
        {
            var singletonEntity = GetSingletonEntity<GlobalReputationComponent>();

            var happinessDataArray = EntityManager
                .CreateEntityQuery(ComponentType.ReadOnly<HappinessComponent>())
                .ToComponentDataArray<HappinessComponent>(Allocator.TempJob);

            try
            {
                ulong totalHappiness = 0;

                for (int i = 0; i < happinessDataArray.Length; i++)
                {
                    totalHappiness += (ulong) happinessDataArray[i].Value;
                }

                // Integer division truncates: values 3, 4 and 4 sum to 11 and average to 3.
                var avgHappiness = totalHappiness / (ulong) happinessDataArray.Length;

                var oldReputation = EntityManager.GetComponentData<GlobalReputationComponent>(singletonEntity).Value;
                // The average is unsigned, so this step never lowers reputation.
                EntityManager.SetComponentData(singletonEntity, new GlobalReputationComponent { Value = oldReputation + avgHappiness});
            }
            finally
            {
                // Disposing in finally releases the TempJob array even if the summing throws.
                happinessDataArray.Dispose();
            }
        }
    }
}
