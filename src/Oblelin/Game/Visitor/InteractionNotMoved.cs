/*
 * Behavior tree conditional that checks the reserved interactable still sits where the visitor was
 * sent. A null interactable resets the visitor's whole interaction state, while a moved one is
 * only released; both cases fail the tick.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.Visitor
{
    [TaskCategory("Visitor")]
    public class InteractionNotMoved : Conditional
    {
        [SerializeField]
        private SharedEntity m_targetBuilding;

        [SerializeField]
        private SharedVisitorInteractable m_interaction;
        
        [SerializeField]
        private SharedVector3 m_destination;

        [SerializeField]
        private SharedQuaternion m_targetRotation;
        
        private global::Game.General.Scripts.Player.VisitorDualInteractionLogic m_interactionLogic;

        public override void OnAwake()
        {
            base.OnAwake();
            m_interactionLogic = GetComponent<global::Game.General.Scripts.Player.VisitorDualInteractionLogic>();
        }

        public override TaskStatus OnUpdate()
        {
            // interacted object가 null -> faield tick
            if (m_interaction.Value == null)
            {
                m_interactionLogic.ResetInteraction();

                return TaskStatus.Failure;
            }
            
            // This compares the interactable object's own transform position with the stored
            // destination. Unity's Vector3 comparison treats vectors within about 1e-5 of each
            // other as equal.
            var position = m_interaction.Value.transform.position;
            var destination = m_destination.Value;
            
            // 두 객체의 위치가 다른 경우에는 faield tick
            if (position != destination)
            {
                m_interactionLogic.FreeInteractable(true);
                return TaskStatus.Failure;
            }

            return TaskStatus.Success;
        }
    }
}
