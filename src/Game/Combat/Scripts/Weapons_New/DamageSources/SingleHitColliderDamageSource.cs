/*
 * Damage source driven by child trigger callbacks rather than its own collider. Awake subscribes
 * to each callback, and OnDestroy unsubscribes before the base dispatches DESTROYED. Enable and
 * Disable switch the callbacks' objects on and off, leaving this component's own enabled flag
 * untouched. Each damageable is hit at most once until Init or Disable clears the record.
 */
using Oblelin.Engine;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources
{
    public class SingleHitColliderDamageSource : SimpleCollisionDamageSource
    {
        [SerializeField] private TriggerCallback[] m_triggerCallbacks;

        private void Awake()
        {
            for (int i = 0; i < m_triggerCallbacks.Length; i++)
            {
                var triggerCallback = m_triggerCallbacks[i];
                triggerCallback.OnEnter += OnEnter;
                triggerCallback.OnExit += OnExit;
            }
            
        }

        public override void Init()
        {
            m_damagees.Clear();
        }

        public override void Enable()
        {
            for (int i = 0; i < m_triggerCallbacks.Length; i++)
            {
                m_triggerCallbacks[i].gameObject.SetActive(true);
            }
        }

        public override void Disable()
        {
            for (int i = 0; i < m_triggerCallbacks.Length; i++)
            {
                m_triggerCallbacks[i].gameObject.SetActive(false);
            }
            m_damagees.Clear();
        }

        private void OnEnter(Collider other)
        {
            if (!IsValidLayer(other.gameObject.layer)) return;
            // The damage point is the center of the other collider's bounds, not an exact contact
            // point.
            HandleCollision(other, other.bounds.center);
        }

        private void OnExit(Collider other)
        {

        }

        public override void Destroy()
        {
            
        }

        protected override void OnDestroy()
        {
            for (int i = 0; i < m_triggerCallbacks.Length; i++)
            {
                var triggerCallback = m_triggerCallbacks[i];
                triggerCallback.OnEnter -= OnEnter;
                triggerCallback.OnExit -= OnExit;
            }
            base.OnDestroy();
        }
    }
}
