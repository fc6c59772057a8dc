/*
 * Runs a group of actions side by side for as long as a guard action keeps returning true. Init,
 * Begin, End and Destroy go to the guard first, then to each child in order. Run asks the guard
 * first and, if it continues, runs each child once.
 */
using System;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class RunWhileTriggerAction : BaseTriggerAction
    {
        [SerializeReference] private ITriggerAction m_whileAction;
        [SerializeReference] private ITriggerAction[] m_runAction = new ITriggerAction[0];

        public override void Init(Trigger trigger)
        {
            base.Init(trigger);
            
            m_whileAction.Init(trigger);

            for (int i = 0; i < m_runAction.Length; i++)
            {
                m_runAction[i].Init(trigger);
            }
        }

        public override void Begin(Trigger trigger)
        {
            base.Begin(trigger);
            
            m_whileAction.Begin(trigger);

            for (int i = 0; i < m_runAction.Length; i++)
            {
                m_runAction[i].Begin(trigger);
            }
        }

        public override void End(Trigger trigger)
        {
            base.End(trigger);
            
            m_whileAction.End(trigger);

            for (int i = 0; i < m_runAction.Length; i++)
            {
                m_runAction[i].End(trigger);
            }
        }

        public override bool Run(Trigger trigger)
        {
            // When the guard returns false, the whole action ends on that call, and the children
            // are not run.
            if (!m_whileAction.Run(trigger))
            {
                return false;
            }

            for (int i = 0; i < m_runAction.Length; i++)
            {
                // The children's return values are ignored. A child that has finished still gets
                // Run every call, and none gets a fresh Begin until Begin runs again.
                m_runAction[i].Run(trigger);
            }

            return true;
        }

        public override void Destroy(Trigger trigger)
        {
            base.Destroy(trigger);
            
            m_whileAction.Destroy(trigger);

            for (int i = 0; i < m_runAction.Length; i++)
            {
                m_runAction[i].Destroy(trigger);
            }
        }
    }
}
