/*
 * A condition that asks the agent's ThreatManager for its closest threatening target and writes
 * the result to a shared transform.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [TaskCategory("Target Selection")]
    public class GetClosest : Conditional
    {
        [SerializeField] 
        private SharedTransform m_targetTransform;
        /// <summary>
        /// Forwarded unchanged to GetClosestThreateningTarget.
        /// </summary>
        [SerializeField] 
        private bool m_navmeshCheck;
        
        private ThreatManager m_threatManager;
        
        public override void OnAwake()
        {
            m_threatManager = GetComponent<ThreatManager>();
        }

        public override TaskStatus OnUpdate()
        {
            // Without a ThreatManager on this object the task fails before any call is made on it.
            if (m_threatManager == null)
            {
                return TaskStatus.Failure;
            }
            
            // The shared transform is written before the null check, so a failed lookup clears any
            // earlier target to null.
            m_targetTransform.Value = m_threatManager.GetClosestThreateningTarget(m_navmeshCheck);

            if (m_targetTransform.Value == null)
            {
                return TaskStatus.Failure;
            }
            
            return TaskStatus.Success;
        }
    }
}
