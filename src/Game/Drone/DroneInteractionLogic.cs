/*
 * Lets the drone work through interactables one at a time. AddInteractable appends accepted
 * objects to a first-in, first-out queue. A node graph, run by an NProcessor each frame, reads the
 * NProperty flags and calls SelectInteractable to take the queue head as the movement GoTo target,
 * then calls Interact. Start and finish callbacks change state only for the selected object, and a
 * destroyed interactable is dropped from both the queue and the selection.
 */
using System.Collections.Generic;
using Oblelin.Engine.Events;
using Oblelin.Game.Interactions;
using Engine.NGraph.Runtime;
using Game.Combat.Scripts.Weapons_New;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Game.Drone
{
    [NSubject]
    public class DroneInteractionLogic : BaseInteractionLogic
    {
        private const float ACCEPTABLE_DIST = 3f;
        private const float ACCEPTABLE_ANGLE = 2f;
        
        private readonly List<InteractableObject> m_interactableQueue = new();
        
        public override bool IsInteracting { get; protected set; }

        public DroneLogic DroneLogic { get; set; }

        [NProperty] public bool QueueNotEmpty => m_interactableQueue.Count > 0;

        [NProperty] public bool HasSelected => SelectedInteractable != null;

        /// <summary>
        /// Reads SelectedInteractable without a null check, so it is only meaningful while
        /// HasSelected is true.
        /// </summary>
        [NProperty] public InteractionType InteractionType => SelectedInteractable.InteractionType;

        /// <summary>
        /// Both limits must hold: under 3 units from the GoTo target and under 2 degrees from
        /// facing the interaction target, as measured by the movement and rotate logic.
        /// </summary>
        [NProperty] public bool HasApproachedSelected => HasSelected && DroneLogic.MovementLogic.GoToTargetDist() < ACCEPTABLE_DIST && DroneLogic.RotateLogic.InteractionTargetAngle() < ACCEPTABLE_ANGLE;

        private NProcessor m_processor;

        protected override void OnEnable()
        {
            base.OnEnable();
            EventBus.AddListener<InteractableObject>(InteractionEvents.ON_INTERACTABLE_DESTROYED,
                OnInteractableDestroyed);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            EventBus.RemoveListener<InteractableObject>(InteractionEvents.ON_INTERACTABLE_DESTROYED,
                OnInteractableDestroyed);
        }

        /// <summary>
        /// DroneLogic must be set first, since the graph config comes from its DroneConfig. Update
        /// processes m_processor every frame, so Init must run before the first Update.
        /// </summary>
        public void Init()
        {
            var graphConfig = DroneLogic.DroneConfig.InteractionGraphConfig;

            m_processor = ObjectPool<NProcessor>.Pop().Init(graphConfig.EntryNode, graphConfig);
            NTarget.Add(m_processor, this);
            NTarget.Add(m_processor, DroneLogic.MovementLogic);
            NTarget.Add(m_processor, DroneLogic.RotateLogic);
            NTarget.Add(m_processor, DroneLogic.VfxLogic);
            NTarget.Add(m_processor, DroneLogic.SfxLogic);
        }

        private void Update() => m_processor.Process();

        private void OnDestroy()
        {
            // Skips cleanup when Init never ran and no processor was taken.
            if (!m_processor) return;
            NProcessorPool.DestroyPush(m_processor);
            NTarget.Remove(m_processor, this);
            NTarget.Remove(m_processor, DroneLogic.MovementLogic);
            NTarget.Remove(m_processor, DroneLogic.RotateLogic);
            NTarget.Remove(m_processor, DroneLogic.VfxLogic);
            NTarget.Remove(m_processor, DroneLogic.SfxLogic);
        }

        public void AddInteractable(InteractableObject interactableObject)
        {
            // Objects that cannot execute are not queued and get OnInteractFailed instead.
            if (interactableObject.CanExecute)
            {
                m_interactableQueue.Add(interactableObject);
                interactableObject.ProcessRequirements();
                interactableObject.IsInteractable = false;
            }
            else interactableObject.OnInteractFailed();
        }

        [NMethod]
        public override void Interact()
        {
            SelectedInteractable.Interact(new MapNullable<BaseCharacterLogic>(DroneLogic.Owner));
        }

        [NMethod]
        public override void SelectInteractable()
        {
            if (!QueueNotEmpty) return;

            InteractableObject selectedInteractable = m_interactableQueue[0];
            // Removing index 0 shifts the remaining entries forward, keeping arrival order.
            m_interactableQueue.RemoveAt(0);
            
            SelectedInteractable = selectedInteractable;
            // Pointing the movement logic at the selection makes the graph's GoTo movement fly
            // there.
            DroneLogic.MovementLogic.GoToTarget = SelectedInteractable.transform;
        }

        protected override void OnInteractionStarted(InteractableObject interactable)
        {
            // Events for other interactables are ignored, so only the drone's own selection
            // toggles IsInteracting.
            if (SelectedInteractable == interactable) IsInteracting = true;
        }

        protected override void OnInteractionFinished(InteractableObject interactable)
        {
            if (SelectedInteractable == interactable)
            {
                IsInteracting = false;
                SelectedInteractable = null;
            }
        }

        private void OnInteractableDestroyed(InteractableObject interactable)
        {
            // Handles destruction whether the object was still waiting in the queue or already
            // selected.
            m_interactableQueue.Remove(interactable);
            if (interactable == SelectedInteractable)
                SelectedInteractable = null;
        }
    }
}
