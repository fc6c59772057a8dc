/*
 * Scene component for an object a visitor can use by playing its PlayableDirector timeline. Each
 * instance registers itself in two static indexes: by interaction tag while it is enabled, and by
 * container entity from Init until it is destroyed. Behavior tree tasks query these indexes to
 * pick a free interactable, then mark it busy with Reserve, play it with Activate and release it
 * with Free. The busy flag is a plain bool with no owner, so any caller of Free clears it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Game.General.Scripts.Player;
using Unity.Entities;
using Unity.Transforms;
using ECS = Oblelin.Engine.GeneralECS.Common.ECS;

namespace Oblelin.Game.Visitor
{
    [SelectionBase]
    [RequireComponent(typeof(PlayableDirector))]
    public class VisitorInteractable : MonoBehaviour, IEntityRefHandler
    {
        [SerializeField]
        private string m_interactionTag;
        
        [SerializeField]
        private Transform m_interactionTransform;
        
        [SerializeField]
        private InteractPlaceType m_interactPlaceType;
        
        /// <summary>
        /// The tag index is filled in OnEnable and trimmed in OnDisable; lists stay in the
        /// dictionary even when they become empty.
        /// </summary>
        private static Dictionary<string, List<VisitorInteractable>> m_availableInteractions = new();
        /// <summary>
        /// The container index is keyed by the entity chosen in Init; an entry leaves it only in
        /// OnDestroy, not when the component is disabled.
        /// </summary>
        private static Dictionary<Entity, List<VisitorInteractable>> m_containerInteraction = new();
        
        private bool m_busy;
        private PlayableDirector m_director;
        private Entity m_parentEntity;
        
        public Transform InteractionTransform => m_interactionTransform;
        public InteractPlaceType InteractPlaceType => m_interactPlaceType;

        public Entity ParentEntity => m_parentEntity;
        
        private EntityManager m_entityManager;
        
        public static bool TryGetRandomInteraction(Entity interactableContainer, out VisitorInteractable interaction, bool canAccessWorkPlace = false)
        {
            interaction = null;
            
            if (m_containerInteraction.TryGetValue(interactableContainer, out var interactions) && interactions.Count > 0)
            {
                // FindAll builds a new list, so the registry list is not altered. Busy entries are
                // dropped, and Work-type entries are dropped too unless canAccessWorkPlace is
                // true.
                interactions = interactions.FindAll(x => !x.m_busy && (x.InteractPlaceType != InteractPlaceType.Work || canAccessWorkPlace));
                
                if (interactions.Count > 0)
                {
                    // Random.Range with int bounds excludes the upper bound, so with 3 candidates
                    // it returns index 0, 1 or 2, each with equal chance.
                    interaction = interactions[Random.Range(0, interactions.Count)];
                    return true;
                }

                return false;
            }

            return false;
        }

        public static bool TryGetInteraction(string tag, out IReadOnlyList<VisitorInteractable> interactions, bool checkBusy = true, System.Predicate<VisitorInteractable> predicate = null)
        {
            if (m_availableInteractions.TryGetValue(tag, out var list))
            {
                // This returns true whenever the tag is registered, even if every entry is
                // filtered out and the list is empty, so callers must check the count.
                interactions = list.FindAll(i =>
                    (!checkBusy || !i.m_busy) && (predicate == null || predicate.Invoke(i)));
                return true;
            }
            // An unknown tag yields an empty list rather than null.
            interactions = new List<VisitorInteractable>();
            return false;
        }
        
        private void OnEnable()
        {
            if (!m_availableInteractions.TryGetValue(m_interactionTag, out var interactions))
            {
                interactions = new List<VisitorInteractable>();
                m_availableInteractions.Add(m_interactionTag, interactions);
            }
            
            interactions.Add(this);

            m_director = GetComponent<PlayableDirector>();
        }

        private void OnDisable()
        {
            if (m_availableInteractions.TryGetValue(m_interactionTag, out var interactions))
            {
                interactions.Remove(this);
            }
        }

        private void OnDestroy()
        {
            if (m_containerInteraction.TryGetValue(m_parentEntity, out var interactions))
            {
                interactions.Remove(this);
            }
        }

        public void Reserve()
        {
            m_busy = true;
        }

        public void Free()
        {
            m_busy = false;
            // Freeing also stops any timeline still playing on this object.
            m_director.Stop();
        }
        
        public async Task Activate(global::Game.General.Scripts.Player.VisitorDualInteractionLogic visitor)
        {
            visitor.InteractionState = VisitorInteractState.InteractWithStaticObject;

            var animator = visitor.Animator;

            // If the director's asset is not a TimelineAsset, nothing plays and the returned task
            // completes at once.
            var visitorTimeline = m_director.playableAsset as TimelineAsset;
            if (visitorTimeline != null)
            {
                foreach (var track in visitorTimeline.GetOutputTracks())
                {
                    // Only a track named exactly VisitorAnimator is bound to the visitor's
                    // Animator; other tracks keep their existing bindings.
                    if (track.name == "VisitorAnimator")
                    {
                        m_director.SetGenericBinding(track, animator);
                    }
                }

                // The await below polls the director, so a Stop from Free or CancelInteraction
                // ends it, as does destroying the director, which Unity reports as null.
                m_director.Play();

                // wait until finish or canceled
                await TaskUtils.WaitUntil(() => m_director == null || m_director.state != PlayState.Playing);
            }
        }

        public void CancelInteraction()
        {
            m_director.Stop();
        }
        
        /// <summary>
        /// This chooses the container the interactable is filed under: the room from
        /// BelongToRoomComponent first, then the Parent entity, then the entity itself. Each call
        /// appends this instance to that container's list.
        /// </summary>
        public void Init(EntityManager entityManager, Entity entity)
        {
            if (entityManager.HasComponent<BelongToRoomComponent>(entity))
            {
                m_parentEntity = entityManager.GetComponentData<BelongToRoomComponent>(entity).BelongToRoom;
            }
            else if(entityManager.HasComponent<Parent>(entity))
            {
                m_parentEntity = entityManager.GetComponentData<Parent>(entity).Value;
            }
            else
            {
                m_parentEntity = entity;
            }

            m_entityManager = entityManager;
            if (!m_containerInteraction.TryGetValue(m_parentEntity, out var interactions))
            {
                interactions = new List<VisitorInteractable>();
                m_containerInteraction.Add(m_parentEntity, interactions);
            }

            interactions.Add(this);
        }
        
        private void OnDrawGizmosSelected()
        {
            if (m_interactionTransform != null)
            {
                Gizmos.DrawWireSphere(m_interactionTransform.position, 1f);
            }
        }
    }
}
