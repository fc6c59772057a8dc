/*
 * Activates or deactivates one GameObject on each Run according to m_active, then finishes in the
 * same call by returning false.
 */
using System;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class SetGameObjectActiveTriggerAction : BaseTriggerAction
    {
        [SerializeField]
        private GameObject m_gameObject;
        
        [SerializeField]
        private bool m_active;

        public override bool Run(Trigger trigger)
        {
            m_gameObject.SetActive(m_active);
            
            return false;
        }
    }
}
