/*
 * A condition that asks the agent's ThreatManager for its most threatening target and stores it in
 * a shared transform.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class GetMostThreatening : Conditional
    {
        [SerializeField] 
        private SharedTransform m_targetTransform;

        private ThreatManager m_threatManager;
        
        public override void OnAwake()
        {
            m_threatManager = GetComponent<ThreatManager>();
        }

        public override TaskStatus OnUpdate()
        {
            Transform mostThreatening = m_threatManager.GetMostThreateningTarget();

            // The shared target is written only after this null check, so on failure it keeps its
            // previous value.
            if (mostThreatening == null)
            {
                return TaskStatus.Failure;
            }

            m_targetTransform.Value = mostThreatening;
            return TaskStatus.Success;
        }
    }
}
