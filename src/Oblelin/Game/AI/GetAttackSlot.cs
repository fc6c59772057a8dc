using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.AI
{
    /// <summary>
    /// Ensures this creature holds an attack slot on the current target, requesting one from the
    /// target's controller when needed.
    /// </summary>
    public class GetAttackSlot : Conditional
    {
        [SerializeField] 
        private SharedTransform m_target;
        [SerializeField] 
        private SharedAttackSlot m_attackSlot;
        
        private AttackSlotController m_attackSlotController;
        private Transform m_currentTarget;

        public override TaskStatus OnUpdate()
        {
            // The controller is cached per target and refetched only when the target changes.
            if (m_target.Value != null && m_currentTarget != m_target.Value)
            {
                // A slot held on an earlier target goes back to that target's controller.
                if (m_currentTarget != null && m_attackSlot.Value != null)
                {
                    m_attackSlotController?.FreeSlot(m_attackSlot.Value);
                    m_attackSlot.Value = null;
                }
                m_attackSlotController = m_target.Value.GetComponent<AttackSlotController>();
                m_currentTarget = m_target.Value;
            }

            if (m_attackSlot.Value != null)
            {
                // An existing slot that still has a target is kept; a slot from an earlier
                // target is dropped when the target changes.
                if (m_attackSlot.Value.Target != null)
                {
                    return TaskStatus.Success;
                }
            }

            // A null target leaves the controller cached from the previous target in use.
            if (m_attackSlotController == null)
            {
                return TaskStatus.Failure;
            }

            if (m_attackSlotController.TryGetAttackSlot(gameObject, out AttackSlot result))
            {
                m_attackSlot.Value = result;

                return TaskStatus.Success;
            }
            
            return TaskStatus.Failure;
        }
    }
}
