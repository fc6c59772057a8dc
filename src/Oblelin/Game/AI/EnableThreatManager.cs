/*
 * Behavior-tree action that sets the ThreatManager's IgnoreThreat to the opposite of m_enable and
 * succeeds at once.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Oblelin.Engine;

namespace Oblelin.Game.AI
{
    public class EnableThreatManager : Action
    {
        [SerializeField]
        bool m_enable = false;

        ThreatManager m_manager;
        public override void OnAwake()
        {
            m_manager = GetComponent<ThreatManager>();
        }
        public override TaskStatus OnUpdate()
        {
            // With the default m_enable of false, the manager ignores threat.
            m_manager.IgnoreThreat = !m_enable;
            return TaskStatus.Success;
        }
    }
}
