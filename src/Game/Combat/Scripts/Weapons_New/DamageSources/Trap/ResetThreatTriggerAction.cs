/*
 * Resets threat toward the trigger's transform for every entry in a threat source's list, then
 * finishes in the same call.
 */
using System;
using Oblelin.Game.AI;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class ResetThreatTriggerAction : BaseTriggerAction
    {
        [SerializeField]
        private ThreatSource m_threatSource;
        
        public override bool Run(Trigger trigger)
        {
            // Reverse order keeps the walk valid if ResetThreat removes the current entry from the
            // list.
            for (int i = m_threatSource.Threateneds.Count - 1; i >= 0; i--)
            {
                m_threatSource.Threateneds[i].ResetThreat(trigger.transform);
            }

            return false;
        }
    }
}
