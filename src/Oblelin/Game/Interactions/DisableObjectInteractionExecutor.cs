/*
 * Deactivates a configured GameObject on interaction and, when m_persistent is set, records that
 * in zone data under the ReferenceMonoComponent's unique id. While enabled, a persistent instance
 * listens for the zone data event and disables the target again whenever the stored entry for its
 * id is marked Disabled. Non-persistent instances skip both the write and the subscription.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.ZoneManagement;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using Game.General.Scripts.Player;
using UnityEngine;

namespace Oblelin.Game.Interactions
{
    [RequireComponent(
        typeof(ReferenceMonoComponent))]
    public class DisableObjectInteractionExecutor : BaseInteractionExecutor
    {
        [SerializeField] private GameObject m_gameObject;
        [SerializeField] bool m_persistent = true;
        [SerializeField] private ReferenceMonoComponent m_reference;
        
        public override string ObjectName => "";

        public override void OnInteractStart(MapNullable<BaseCharacterLogic> character)
        {
            // OnFinished is raised before the target is disabled, so subscribers run while it is
            // still active.
            InvokeOnFinished();
            DisableObject();

            if (!m_persistent)
            {
                return;
            }
            var uniqueId = m_reference.Value;
            Singleton<Oblelin.Game.ZoneManagement.ZoneDataManager>.Instance.GetZoneData().SetInteractable(uniqueId,
                new InteractableObjectData
                {
                    Disabled = true
                });
        }
        
        private void OnEnable()
        {
            if (!m_persistent)
            {
                return;
            }
            EventBus.AddListener<Zone>(ZoneEvents.ON_ZONE_DATA_SYSTEM, OnZoneLoaded);
            // Overwrites the serialized reference with the sibling component, which
            // RequireComponent guarantees is present.
            m_reference = GetComponent<ReferenceMonoComponent>();
        }

        private void OnDisable()
        {
            if (!m_persistent)
            {
                return;
            }
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_ZONE_DATA_SYSTEM, OnZoneLoaded);
        }

        private void OnZoneLoaded(Zone zone)
        {
            // An empty id cannot key zone data, so the problem is logged against this object and
            // the lookup is skipped.
            if (m_reference.Value == UniqueId.Empty)
            {
                Debug.LogException(new InvalidOperationException("Unique id of interaction executor is not set"), gameObject);
                return;
            }
            var uniqueId = m_reference.Value;
            if (Singleton<Oblelin.Game.ZoneManagement.ZoneDataManager>.Instance.GetZoneData().GetInteractable(uniqueId).Disabled)
            {
                DisableObject();
            }
        }

        
        private void DisableObject()
        {
            m_gameObject.SetActive(false);
        }
    }
}
