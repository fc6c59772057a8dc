/*
 * Behavior tree conditional that picks a random free interactable inside the target entity and
 * reserves it for this visitor. It first releases whatever the visitor already held. It then
 * writes the chosen interactable and its interaction position and rotation into shared variables
 * for later tasks. It fails when the interaction logic or the target entity is missing, or when no
 * free interactable qualifies.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Game.General.Scripts.Player;
using Unity.Entities;
using UnityEngine;
using ECS = Oblelin.Engine.GeneralECS.Common.ECS;

namespace Oblelin.Game.Visitor
{
    // Find an interaction it can use and reserve it
    [TaskCategory("Visitor")]
    public class FindInteraction : Conditional
    {
        [SerializeField]
        private SharedEntity m_target;
        
        [SerializeField]
        private SharedVisitorInteractable m_interaction;
        
        [SerializeField]
        private SharedVector3 m_destination;
        
        [SerializeField]
        private SharedQuaternion m_targetRotation;

        private VisitorDualInteractionLogic m_interactionLogic;

        public override void OnAwake()
        {
            base.OnAwake();
            m_interactionLogic = GetComponent<VisitorDualInteractionLogic>();
        }

        public override TaskStatus OnUpdate()
        {
            if (!m_interactionLogic)
            {
                return TaskStatus.Failure;
            }
            
            if (!ECS.Exists((Entity)m_target.Value))
            {
                return TaskStatus.Failure;
            }
            
            // The earlier reservation is released before searching, so it is not left busy; this
            // happens even when the search below finds nothing.
            m_interactionLogic.FreeInteractable(true);
            
            // Work-type interactables are allowed only when the visitor's companion building
            // assignment points at this same target entity.
            var isWorkingAtHQ = false;
            var entity = m_interactionLogic.Owner.CharacterEntity;
            if (entity.Has<CompanionBuildingAssigningComponent>())
            {
                isWorkingAtHQ = entity.Get<CompanionBuildingAssigningComponent>().Building == (Entity)m_target.Value;
            }
            
            if (VisitorInteractable.TryGetRandomInteraction((Entity)m_target.Value, out var interactable, isWorkingAtHQ))
            {
                m_interaction.Value = interactable;
                m_destination.Value = interactable.InteractionTransform.position;
                m_targetRotation.Value = interactable.InteractionTransform.rotation;
                m_interactionLogic.ReserveInteractable(interactable);

                return TaskStatus.Success;
            }

            return TaskStatus.Failure;
        }
    }
}
