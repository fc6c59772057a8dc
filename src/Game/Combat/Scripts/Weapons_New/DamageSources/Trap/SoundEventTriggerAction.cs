/*
 * Posts one Wwise event on a chosen GameObject on each Run, and finishes in the same call by
 * returning false.
 */
using System;
using AK.Wwise;
using UnityEngine;
using Event = AK.Wwise.Event;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class SoundEventTriggerAction : BaseTriggerAction
    {
        [SerializeField]
        private Event m_event;

        [SerializeField]
        private GameObject m_gameObject;

        public override bool Run(Trigger trigger)
        {
            m_event.Post(m_gameObject);

            return false;
        }
    }
}
