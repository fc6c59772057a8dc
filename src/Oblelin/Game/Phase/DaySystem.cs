/*
 * Keeps one day counter entity and advances it through a tag. NextDay raises BEFORE_NEXT_DAY and
 * queues NextDayComponent on the counter. Once the begin-simulation buffer plays that back, this
 * system's update, ordered last in the simulation group, increments the day, queues the tag's
 * removal and raises NEXT_DAY. The static helper wraps the whole step: save, request the advance,
 * wait on frames and production deposits, then raise AFTER_NEXT_DAY.
 */
using System;
using System.Threading.Tasks;
using Unity.Entities;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Serialization;
using Oblelin.Engine.Utilities;
using UnityEngine;
using Unity.Mathematics;
using Unity.Collections;

namespace Oblelin.Game.Phase
{
    [UpdateInGroup(typeof(SimulationSystemGroup), OrderLast = true)]
    public class DaySystem : MainThreadSystemBase
    {
        public int CurrentDay => GetSingleton<CurrentDayComponent>().Value;


        /// <summary>
        /// 当前的天数实体
        /// </summary>
        public Entity CurrentDayEntity => GetSingletonEntity<CurrentDayComponent>();

        public void NextDay()
        {
            EventBus.Dispatch(PhaseEvents.BEFORE_NEXT_DAY);

            var yearQuery = EntityManager.CreateEntityQuery(ComponentType.ReadOnly<CurrentDayComponent>());
            var ecb = World.GetOrCreateSystem<BeginSimulationEntityCommandBufferSystem>().CreateCommandBuffer();
            // This tags every entity that has CurrentDayComponent, not just one. The tag only
            // exists after the next buffer playback, so the day rises no sooner than a later
            // update.
            ecb.AddComponent<NextDayComponent>(yearQuery);
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            var entity = EntityManager.CreateEntity();
            EntityManager.AddComponent<SaveEntityComponent>(entity);
            EntityManager.AddComponentData(entity, new CurrentDayComponent { Value = 0 });
        }

        protected override void OnUpdate()
        {
            var ecb = World.GetOrCreateSystem<BeginSimulationEntityCommandBufferSystem>().CreateCommandBuffer();

            Entities
                .WithAll<NextDayComponent>()
                .WithStructuralChanges()
                .WithoutBurst()
                .ForEach((Entity entity, ref CurrentDayComponent day) =>
                {
                    day.Value++;
                    // The removal also waits for playback, so the tag stays until then. NEXT_DAY
                    // fires once for each tagged entity during this update.
                    ecb.RemoveComponent<NextDayComponent>(entity);
                    EventBus.Dispatch(PhaseEvents.NEXT_DAY);
                }).Run();
        }
    }

    public static class DaySystemHelper
    {
        private static EntityQueryWrapper m_productionDeposit = new EntityQueryWrapper(()=>ECS.CreateReadOnlyQuery<Production.ProductionDepositComponent>());

        public static async Task NextDay()
        {
            // Each step has its own try block, so a failed save still advances the day and
            // AFTER_NEXT_DAY still fires.
            try
            {
                await Singleton<SaveLoad.SaveManager>.Instance.Save(true);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            try
            {
                ECS.GetExistingSystem<DaySystem>().NextDay();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            int currentFrame = Time.frameCount;
            // This waits until at least four frames have passed since the request, so the queued
            // tag can play back and the day can advance before the deposit check starts.
            while (Mathf.Abs(Time.frameCount - currentFrame) < 4)
            {
                await Task.Yield();
            }
            while (!m_productionDeposit.Query.IsEmpty)
            {
                await Task.Yield();
            }

            await Task.Yield();

            try
            {
                EventBus.Dispatch(PhaseEvents.AFTER_NEXT_DAY);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
