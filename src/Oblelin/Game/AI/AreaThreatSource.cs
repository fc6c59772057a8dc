/*
 * Spreads threat when a linked interactable is used. OnEnable subscribes to the global
 * interaction-started event and pushes the serialized layer and target masks into the search.
 * OnInteracted finds damageables within the sphere collider's radius and adds the configured
 * threat, from the chosen source, to each one that has a ThreatManager.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.Interactions;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class AreaThreatSource : MonoBehaviour
    {
        public enum ThreatSource
        {
            Player
        }

        [SerializeField] private DamageableSearch m_search;
        [SerializeField] private LayerMask m_layerMask;
        [SerializeField] private TargetBitMask m_targetBitMask;
        [SerializeField] private float m_threatLevel;
        [SerializeField] private SphereCollider m_collider;
        [SerializeField] private ThreatSource m_threatSource;
        [SerializeField] private InteractableObject m_interactable;

        private void OnEnable()
        {
            EventBus.AddListener<InteractableObject>(InteractionEvents.ON_INTERACT_STARTED, OnInteracted);
            m_search.LayerMask = m_layerMask;
            m_search.TargetMask = m_targetBitMask;
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<InteractableObject>(InteractionEvents.ON_INTERACT_STARTED, OnInteracted);
        }
        
        private void OnInteracted(InteractableObject interactable)
        {
            // The event fires for every interactable, so only the one assigned here triggers
            // threat.
            if (interactable != m_interactable)
            {
                return;
            }
            
            // A 360° angle makes the search cover every direction around this object, out to the
            // collider's radius.
            IList<BaseDamageable> damageables = m_search.GetTargets(transform.position, 360f, m_collider.radius);
            Transform sourceTransform = null;
            // sourceTransform stays null for any enum value without a case here.
            switch (m_threatSource)
            {
                case ThreatSource.Player:
                    sourceTransform = Singleton<GameData>.Instance.Player.transform;
                    break;
            }

            for (int i = 0; i < damageables.Count; i++)
            {
                if (damageables[i].TryGetComponent(out ThreatManager threatManager))
                {
                    threatManager.AddThreat(sourceTransform, m_threatLevel, true);
                }
            }
        }
    }
}
