/*
 * Gives the day counter entity a Morning or Evening phase and may reroll it on each new day. Each
 * update first gives a Morning phase to any day entity that lacks one. It then handles the
 * ChangePhaseComponent tags that ChangePhase queues in answer to NEXT_DAY. The phase value is kept
 * together with a matching MorningPhaseComponent or EveningPhaseComponent tag, and both phase
 * events fire only when the rolled phase differs.
 */
using System;
using Unity.Entities;
using Unity.Burst;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using UnityEngine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;

namespace Oblelin.Game.Phase
{
    public class PhaseSystem : MainThreadSystemBase
    {
        EntityQuery m_currentPhaseQuery;

        public DayPhase CurrentPhase
        {
            get
            {
                // Until Init's buffer plays back, no entity has a phase, so callers see Morning,
                // which is the phase Init assigns.
                if (m_currentPhaseQuery.IsEmptyIgnoreFilter)
                {
                    return DayPhase.Morning;
                }
                else
                {
                    return m_currentPhaseQuery.GetSingleton<CurrentPhaseComponent>().Value;
                }
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            m_currentPhaseQuery = EntityManager.CreateEntityQuery(ComponentType.ReadOnly<CurrentPhaseComponent>());

            EventBus.AddListener(PhaseEvents.NEXT_DAY, ChangePhase);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            EventBus.RemoveListener(PhaseEvents.NEXT_DAY, ChangePhase);
        }

        public void ChangePhase()
        {
            var yearQuery = EntityManager.CreateEntityQuery(ComponentType.ReadOnly<CurrentDayComponent>());
            var entity = yearQuery.GetSingletonEntity();
            var ecb = World.GetOrCreateSystem<BeginSimulationEntityCommandBufferSystem>().CreateCommandBuffer();
            // This is queued, not immediate. DaySystem raises NEXT_DAY during its own update, and
            // the tag appears at the next begin-simulation playback, so the phase is rolled in a
            // later update than the day increment.
            ecb.AddComponent<ChangePhaseComponent>(entity);
        }

        private void ChangeState<TFrom, TTo>(EntityCommandBuffer ecb, Entity entity)
            where TFrom : struct, IComponentData
            where TTo : struct, IComponentData
        {
            ecb.RemoveComponent<TFrom>(entity);
            ecb.AddComponent<TTo>(entity);
            EventBus.Dispatch(PhaseEvents.CHANGE_PHASE);
            EventBus.Dispatch(PhaseEvents.AFTER_CHANGE_PHASE);
        }

        protected override void OnUpdate()
        {
            Init();

            var ecb = World.GetOrCreateSystem<BeginSimulationEntityCommandBufferSystem>().CreateCommandBuffer();

            Entities
                .WithAll<ChangePhaseComponent>()
                .WithoutBurst()
                .ForEach((Entity entity, ref CurrentPhaseComponent currentPhaseComponent) =>
                {
                    // The odds are even. For example, a roll of 0.3 gives Morning and 0.7 gives
                    // Evening, and a result equal to the current phase changes nothing, so the
                    // phase switches about half the time.
                    var newPhase = UnityEngine.Random.Range(0f, 1f) < 0.5 ? DayPhase.Morning : DayPhase.Evening;
                    var previousPhase = CurrentPhase;
                    if (previousPhase != newPhase)
                    {
                        currentPhaseComponent.Value = newPhase;
                        // The listeners run inside ChangeState. The swapped tags only appear when
                        // the buffer plays back, which is after both events have fired.
                        switch (previousPhase)
                        {
                            case DayPhase.Morning:
                                ChangeState<MorningPhaseComponent, EveningPhaseComponent>(ecb, entity);
                                break;
                            case DayPhase.Evening:
                                ChangeState<EveningPhaseComponent, MorningPhaseComponent>(ecb, entity);
                                break;
                        }
                    }
                    // The request tag is removed whether or not the phase changed, so each
                    // NEXT_DAY leads to one roll.
                    ecb.RemoveComponent<ChangePhaseComponent>(entity);
                }).Run();
        }

        private void Init()
        {
            // This uses the end-simulation buffer, so a new phase exists by the end of this frame.
            // Until then the entity lacks CurrentPhaseComponent and the loop in OnUpdate skips it.
            var ecb = m_endSimulationEcbSystem.CreateCommandBuffer();

            Entities
                .WithAll<CurrentDayComponent>()
                .WithNone<CurrentPhaseComponent>()
                .ForEach((Entity entity) =>
                {
                    ecb.AddComponent<MorningPhaseComponent>(entity);
                    ecb.AddComponent(entity, new CurrentPhaseComponent
                    {
                        Value = DayPhase.Morning
                    });
                }).Run();
        }
    }
}
