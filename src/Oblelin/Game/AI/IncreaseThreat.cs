/*
 * Behavior-tree action that adds m_value threat toward the shared target on this object's
 * ThreatManager.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class IncreaseThreat : Action
    {
        [SerializeField] SharedTransform m_target;
        [SerializeField] SharedInt m_value = 1;

        ThreatManager m_threatManager;

        public override void OnAwake()
        {
            m_threatManager = GetComponent<ThreatManager>();
        }

        public override TaskStatus OnUpdate()
        {
            // With no ThreatManager on the GameObject, the call is skipped but the task still
            // reports Success.
            if(m_threatManager != null)
            {
                m_threatManager.AddThreat(m_target.Value, m_value.Value, true);
            }
            return TaskStatus.Success;
        }
    }
}
