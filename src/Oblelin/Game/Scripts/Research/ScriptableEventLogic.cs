/*
 * Runs a list of action logics and action configs when the unlock requirements are met. Depending
 * on m_eventTriggerType, the trigger is a collider tagged m_triggerTag entering or leaving this
 * object's trigger, or a zone finishing its load. After running, it stores HasExecuted in the zone
 * data under the ReferenceMonoComponent's unique id. On the zone data event it reads that record
 * back, so a run-once event does not fire again after a reload. Both zone listeners exist only
 * between OnEnable and OnDisable, so a disabled object neither loads state nor reacts to zone
 * loads.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.ZoneManagement;
using Oblelin.Game.Research;
using Sirenix.OdinInspector;
using UnityEngine;

using UnlockRequirements =
Oblelin.Game.Research.UnlockRequirement.UnlockRequirements;

namespace Oblelin.Game.Scripts.Research
{
    [RequireComponent(typeof(ReferenceMonoComponent))]
    public class ScriptableEventLogic : SerializedMonoBehaviour
    {
        [SerializeField] private string m_triggerTag;
        [SerializeField] private List<ActionLogic> m_actionLogics = new();

        [SerializeField] private List<ActionConfig> m_actionConfigs = new();

        [SerializeField] private EventTriggerType m_eventTriggerType;

        [SerializeField] private bool m_executeOnlyOnce = true;

        [SerializeField] private UnlockRequirements m_unlockRequirements;

        [SerializeField] private bool m_resetStateAfterZoneReload;

        private bool IsTriggerEvent()
        {
            return m_eventTriggerType is EventTriggerType.OnTriggerEnter or EventTriggerType.OnTriggerExit;
        }

        public bool HasExecuted { get; set; }

        private void TriggerActions()
        {
            ActionSystem.ExecuteActionLogics(gameObject, m_actionLogics);
            ActionSystem.ExecuteActionConfigs(gameObject.name, m_actionConfigs);

            // Set before saving, so the stored record reads true, under the same key that
            // OnLoadDataEvent later looks up.
            HasExecuted = true;
            ZoneDataManager.Instance.GetZoneData()
                .SetScriptableEvent(GetComponent<ReferenceMonoComponent>().Value, new ScriptableEventData()
                {
                    HasExecuted = HasExecuted
                });
        }

        private void OnEnable()
        {
            EventBus.AddListener<Zone>(ZoneEvents.ON_ZONE_DATA_SYSTEM, OnLoadDataEvent);
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnAfterZoneLoad);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_ZONE_DATA_SYSTEM, OnLoadDataEvent);
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnAfterZoneLoad);
        }

        private void OnTriggerEnter(Collider other)
        {
            // The tag is compared only after the event type, the run-once state and the unlock
            // requirements all allow execution.
            if (!CanExecute() || m_eventTriggerType != EventTriggerType.OnTriggerEnter ||
                !m_unlockRequirements.AreAllRequirementsMet())
            {
                return;
            }

            if (other.tag == m_triggerTag)
            {
                TriggerActions();
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (!CanExecute() || m_eventTriggerType != EventTriggerType.OnTriggerExit ||
                !m_unlockRequirements.AreAllRequirementsMet())
            {
                return;
            }

            if (other.tag == m_triggerTag)
            {
                TriggerActions();
            }
        }

        private bool CanExecute()
        {
            // Same as !m_executeOnlyOnce || !HasExecuted: repeatable events always pass, and
            // run-once events pass until they have executed.
            return (!m_executeOnlyOnce) || (m_executeOnlyOnce && !HasExecuted);
        }

        private void OnLoadDataEvent(Zone zone)
        {
            // With the reset flag set, the saved record is not read and HasExecuted is left as it
            // is on the component.
            if (!m_resetStateAfterZoneReload)
            {
                var reference = GetComponent<ReferenceMonoComponent>();
                // Without a set id there is no key to look up, so the error is logged and
                // HasExecuted stays unchanged.
                if (reference.Value == UniqueId.Empty)
                {
                    Debug.LogException(
                        new InvalidOperationException("Unique id of scriptable event object is not set"), gameObject);
                    return;
                }

                UniqueId key = reference.Value;
                var data = ZoneDataManager.Instance.GetZoneData().GetScriptableEvent(key);
                HasExecuted = data.HasExecuted;
            }
        }

        private void OnAfterZoneLoad(Zone zone)
        {
            // If the zone data event has already run, a run-once event that executed before a
            // reload is skipped here.
            if (CanExecute() && m_eventTriggerType == EventTriggerType.OnZoneLoaded &&
                m_unlockRequirements.AreAllRequirementsMet())
            {
                TriggerActions();
            }
        }
    }
}
