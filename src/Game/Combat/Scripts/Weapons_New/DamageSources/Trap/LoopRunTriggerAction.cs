/*
 * Runs a list of child actions one after another. Each child's Begin, Run and End are wrapped in
 * an iterator, so one child advances per Run call. Init and Destroy go to every child, and Begin
 * restarts at index 0. Run returns false only when the index wraps back to 0, which means one full
 * pass is done.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class LoopRunTriggerAction : BaseTriggerAction
    {
        [SerializeReference] private ITriggerAction[] m_loopActions = new ITriggerAction[0];
        
        private bool m_hasActiveAction;
        private int m_index;
        private IEnumerator m_activeAction;

        public override void Init(Trigger trigger)
        {
            base.Init(trigger);

            for (int i = 0; i < m_loopActions.Length; i++)
            {
                m_loopActions[i].Init(trigger);
            }
        }

        public override void Begin(Trigger trigger)
        {
            base.Begin(trigger);

            m_index = 0;
            m_activeAction = GetAction(m_index, trigger);
            m_hasActiveAction = true;
        }

        public override bool Run(Trigger trigger)
        {
            // The first MoveNext on a fresh iterator runs the child's Begin and first Run.
            // MoveNext returns false once the child's Run returns false and its End has been
            // called.
            m_hasActiveAction = m_activeAction.MoveNext();

            if (m_hasActiveAction)
            {
                return true;
            }

            // For example, with 3 children the index goes 0, 1, 2, then wraps to 0 and Run returns
            // false. GetAction is lazy, so the next child's Begin only runs on the following
            // MoveNext.
            m_index = (m_index + 1) % m_loopActions.Length;
            m_activeAction = GetAction(m_index, trigger);

            return m_index != 0;
        }

        public override void End(Trigger trigger)
        {
            base.End(trigger);

            // Only a child that is mid-run needs End here. A child that finished already ran End
            // inside GetAction.
            if (m_hasActiveAction)
            {
                m_loopActions[m_index].End(trigger);
            }
        }

        public override void Destroy(Trigger trigger)
        {
            base.Destroy(trigger);

            for (int i = 0; i < m_loopActions.Length; i++)
            {
                m_loopActions[i].Destroy(trigger);
            }
        }

        private IEnumerator GetAction(int index, Trigger trigger)
        {
            ITriggerAction action = m_loopActions[index];
            
            action.Begin(trigger);
            
            while (action.Run(trigger))
            {
                yield return null;
            }
            
            action.End(trigger);
        }
    }
}
