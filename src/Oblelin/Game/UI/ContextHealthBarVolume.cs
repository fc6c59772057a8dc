/*
 * Trigger box that makes its damageable the player's context target while the player stands inside
 * it. In FixedUpdate, each volume checks whether the player's position lies within its collider
 * bounds. On entering or leaving, it updates static state shared by all volumes and raises
 * TargetChanged for listeners such as the health bar manager. One volume is current at a time.
 */
using System;
using Oblelin.Engine;
using Oblelin.Game.AI;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Oblelin.Game.UI
{
    [RequireComponent(typeof(BoxCollider))]
    public class ContextHealthBarVolume : MonoBehaviour
    {
        public enum TargetType
        {
            None = 0,
            Defend = 1,
            Kill = 2
        }

        public static event Action<(TargetType,BaseLimiterLogic)> TargetChanged;
        public static event Action<bool,bool> ShieldStateChanged;
        
        /// <summary>
        /// Shared by all volumes: the volume the player is in and its target's limiter.
        /// </summary>
        private static ContextHealthBarVolume m_currentVolume;
        private static BaseLimiterLogic m_limiter;

        [SerializeField] private BaseDamageable m_target;
        [SerializeField] private TargetType m_targetType;
        private BoxCollider m_trigger;

        public static TargetType CurrentTargetType
        {
            get => m_currentVolume != null ? m_currentVolume.m_targetType : TargetType.None;
        }
        
        public static BaseLimiterLogic CurrentTarget
        {
            get => m_limiter;
        }

        public static (TargetType targetType, BaseLimiterLogic limiter) TargetInfo
        {
            get => (m_currentVolume == null ? TargetType.None : m_currentVolume.m_targetType, m_limiter);
        }

        private void Start()
        {
            m_trigger = GetComponent<BoxCollider>();
        }

        /// <summary>
        /// Disabling the current volume clears the target, since its FixedUpdate would no longer
        /// run to notice the player leaving.
        /// </summary>
        private void OnDisable()
        {
            if (m_currentVolume == this)
            {
                ResetTarget();
            }
        }

        /// <summary>
        /// Caches the target's current HealthLogic so FixedUpdate can notice when it is replaced.
        /// </summary>
        private static void SetCurrentTarget(ContextHealthBarVolume context)
        {
            m_currentVolume = context;
            m_limiter = context.m_target.HealthLogic;

            TargetChanged?.Invoke((m_currentVolume.m_targetType, m_limiter));
        }

        private static void ResetTarget()
        {
            m_currentVolume = null;

            TargetChanged?.Invoke((TargetType.None,null));
        }

        private void FixedUpdate()
        {
            if (Singleton<GameData>.Instance.TryGetPlayer(out var playerGameObject))
            {
                // Tests against the collider's world-space axis-aligned bounds rather than using
                // trigger callbacks.
                bool contains = m_trigger.bounds.Contains(playerGameObject.transform.position);

                if (m_currentVolume == this && !contains)
                {
                    ResetTarget();
                }
                else if(m_currentVolume != this && contains)
                {
                    SetCurrentTarget(this);
                }
            }

            // Re-announces the target when the damageable's HealthLogic object has been swapped
            // while the player stays inside.
            if (m_currentVolume == this && m_limiter != m_target.HealthLogic)
            {
                SetCurrentTarget(this);
            }
        }

        /// <summary>
        /// Raises the static event, so every listener updates regardless of which volume is
        /// current.
        /// </summary>
        public void SetShielded(bool shielded, bool instant = false)
        {
            ShieldStateChanged?.Invoke(shielded,instant);
        }
    }
}
