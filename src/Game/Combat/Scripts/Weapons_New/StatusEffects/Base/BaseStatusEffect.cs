/*
 * Counts a status effect down through an iterator. Init builds the ticker and steps it once, then
 * each Tick steps it again and returns false once time runs out. The generic subclass binds a
 * config asset, copies its duration and counts down by Time.deltaTime.
 */
using System.Collections;
using General.DataStructures;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects.Base
{
    public abstract class BaseStatusEffect : IStatusEffect, IOwner
    {
        public abstract float TimeRemain { get; }

        public abstract float LifeTime { get; }

        public abstract BaseStatusEffectConfig BaseConfig { get; }

        public abstract float RemainingTime { get; }

        /// <summary>
        /// 동일 효과의 BaseStatusEffect 리스트의 Refresh 시킬지 구별하는 데이터
        /// </summary>
        public MapNullable<BaseCharacterLogic> Owner { get; set; }

        public float Duration { get; set; }

        private IEnumerator m_ticker;

        /// <summary>
        /// Must run before Tick, as m_ticker is null until here; the first step copies Duration
        /// into m_time.
        /// </summary>
        public virtual void Init()
        {
            m_ticker = GetTicker();
            m_ticker.MoveNext();
        }
        
        public virtual bool Tick()
        {
            return m_ticker.MoveNext();
        }
        
        public virtual void Destroy()
        {
        }

        protected abstract IEnumerator GetTicker();
    }

    public abstract class BaseStatusEffect<T> : BaseStatusEffect, IRefreshable where T : BaseStatusEffectConfig
    {
        private float m_time;
        
        public T Config { get; }

        public override float TimeRemain => m_time;
        
        public override float LifeTime => Duration;

        public override BaseStatusEffectConfig BaseConfig => Config;

        public override float RemainingTime => m_time;
        
        protected BaseStatusEffect(T config)
        {
            Config = config;
            Duration = config == null ? 0.0f : config.Duration;
        }
        
        /// <summary>
        /// Example: Duration 1.0 and deltaTime 0.4 give Tick results true, true, false as m_time
        /// goes 0.6, 0.2, -0.2; a Duration of 0 ends the iterator inside Init.
        /// </summary>
        protected override IEnumerator GetTicker()
        {
            m_time = Duration;

            while (m_time > 0.0f)
            {
                yield return m_time;
                
                m_time -= Time.deltaTime;
            }
        }
        
        /// <summary>
        /// Only takes effect while the ticker runs; after Tick has returned false the loop has
        /// exited and m_time is no longer read.
        /// </summary>
        public void Refresh()
        {
            m_time = Duration;
        }
        
        public int OwnerHash => Owner.GetHashCode();
        
        public int ConfigInstanceId => Config.GetInstanceID();
    }
}
