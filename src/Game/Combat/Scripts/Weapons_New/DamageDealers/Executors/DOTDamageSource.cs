/*
 * An attachable damage-over-time source that deals damage at fixed intervals through a pooled
 * damage dealer. Init pops the dealer, shares the DamageHandler with it, derives the tick interval
 * and count, and starts an iterator that deals the first tick at once. Each Tick then advances the
 * iterator by one frame, until all ticks are dealt or a deal fails. The tick count scales with
 * owner and target burning or poison duration multipliers.
 */
using System;
using System.Collections;
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Oblelin.Game.Character;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageDealers.Executors
{
    public class DOTDamageSource : BaseAttachableDamageSource<DOTDamageSourceConfig>, IReleasable<DOTDamageSource>
    {
        private IEnumerator m_ticker = null;
        public float Duration { get; protected set; }
        public int Count { get; protected set; }
        /// <summary>
        /// Ticks still to deal times the interval, plus the time left in the current wait. For
        /// example, Count 6, m_index 2, interval 0.75 and m_time 0.3 give 4 * 0.75 + 0.3 = 3.3.
        /// </summary>
        public override float TimeRemain => ((Count - m_index) * m_deltaTime) + m_time;
        public override float LifeTime => Config.Duration;
        
        private int m_index;

        private float m_deltaTime;
        private float m_time;

        public event Action<DOTDamageSource> ReleaseEvent;
        
        /// <summary>
        /// Rounds up. Duration 3 over Count 4 gives an interval of 0.75; a multiplier of 1.2 then
        /// gives 3.6 / 0.75 = 4.8, so 5 ticks and an effective Duration of 3.75.
        /// </summary>
        private int GetCount() => Mathf.CeilToInt((Config.Duration * GetDurationMultiplier()) / m_deltaTime);

        protected virtual void InitTickerParams()
        {
            m_deltaTime = Config.Duration / Config.Count;
            Count = GetCount();
            Duration = Count * m_deltaTime;    
        }

        private void InitTicker()
        {
            m_ticker = GetTicker();
            // The first MoveNext runs up to the first yield, so the first tick is dealt during
            // Init.
            m_ticker.MoveNext();
        }

        public override void Init() {
            // The dealer and handler are set before the ticker starts because the first tick uses
            // them.
            DamageDealer = ComponentPool<BaseDamageDealer, BaseDamageDealerPool>.Get(Config.DamageDealerConfig).Pop();
            DamageDealer.DamageHandler = DamageHandler;
            
            InitTickerParams();
            InitTicker();
            
            IsInited = true;
        }

        public override bool Tick() => m_ticker.MoveNext();

        public override void Refresh()
        {
            // Counts progress as one tick dealt and recomputes Count with current multipliers,
            // leaving the current wait untouched; with Count 6 this leaves 5 more ticks.
            m_index = 1;
            Count = GetCount();
            Duration = Count * m_deltaTime;
        }

        public override void Destroy() => Release();

        private IEnumerator GetTicker()
        {            
            m_time = m_deltaTime;
            m_index = 0;
            
            while (m_index < Count)
            {            
                BaseDamageDealer.Result result = DamageDealer.DealTo(Damagable, this, Damagable.transform.position, Damagable.DamageAffects);
                switch (result)
                {
                    case BaseDamageDealer.Result.SUCCESS:
                    // An ignored hit still counts as a tick; any other result ends the iterator,
                    // so Tick returns false.
                    case BaseDamageDealer.Result.FAILURE_DAMAGE_IGNORED:
                        break;
                    default:
                        yield break;
                }

                m_index++;

                while (m_time > 0)
                {
                    yield return m_time;
                    // Frame time is subtracted until the wait is used up, and the overshoot
                    // carries into the next wait. With interval 0.75, ending at -0.02 makes the
                    // next wait 0.73, so ticks don't drift.
                    float delta = Time.deltaTime;
                    m_time -= delta;
                }

                m_time += m_deltaTime;
            }
        }

        private float GetDurationMultiplier()
        {
            // Without an owner no stats can be read, so the duration is not scaled.
            if (Owner.IsNull())
            {
                return 1;
            }
                
            CombatStatsComponent ownerStatsComponent = Map<int, CombatStatsComponent>.Get(OwnerHash);
            CombatStatsDataProvider ownerDataProvider = new CombatStatsDataProvider(ownerStatsComponent);
            
            // When the target has character logic, the owner's outgoing multiplier is multiplied
            // by the target's own, e.g. 1.5 * 0.8 = 1.2; otherwise only the owner's applies.
            if (Map<BaseDamageable, BaseCharacterLogic>.TryGetValue(Damagable, out BaseCharacterLogic targetLogic))
            {
                CombatStatsComponent targetStatsComponent = targetLogic.CombatStats;
                CombatStatsDataProvider targetDataProvider = new CombatStatsDataProvider(targetStatsComponent);
                
                switch (Config.DamageType)
                {
                    case DamageType.Fire:
                        return ownerDataProvider.GetTargetBurningDurationMultiplier() * targetDataProvider.GetSelfBurningDurationMultiplier();
                    case DamageType.Poison:
                        return ownerDataProvider.GetTargetPoisonDurationMultiplier() * targetDataProvider.GetSelfPoisonDurationMultiplier();
                    default:
                        return 1;
                } 
            }
            
            switch (Config.DamageType)
            {
                case DamageType.Fire:
                    return ownerDataProvider.GetTargetBurningDurationMultiplier();
                case DamageType.Poison:
                    return ownerDataProvider.GetTargetPoisonDurationMultiplier();
                default:
                    return 1;
            }            
        }

        private void Release()
        {
            ResetData();
            DamageDealer.Release();
            ReleaseEvent?.Invoke(this);
            
            EventBus.Dispatch(DamageSourceEvent.DESTROYED_EVENT, new DamageSourceDestroyedEventArgs
            {
                DamageSource = this,
            });
        }

        private void ResetData()
        {
            m_time = 0;
            m_index = 0;
            IsInited = false;
        }
    }
}
