/*
 * Visitor or employee NPC behaviour built on BaseNpcLogic, holding the state its behavior tree
 * tasks read and change. It keeps one reserved VisitorInteractable reference. It drives player and
 * dual interactions by picking a random timeline and binding animators to its named tracks. It
 * moves the character by warping its NavMeshAgent to sampled NavMesh points. Game events only
 * raise the NeedResetOnNewDay and NeedResetOnBuildingRelocated flags, and the matching Reset
 * methods do the work and clear them. Init creates the debug status UI that ShowDebugStatusUI and
 * OnDestroy act on.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Game.Building;
using Oblelin.Game.Phase;
using Oblelin.Game.Quest;
using Game.General.Scripts.Player;
using Oblelin.Game.UI;
using BehaviorDesigner.Runtime;
using Oblelin.Game.BaseCamp.BasePlanning.Relocate;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using ECS = Oblelin.Engine.GeneralECS.Common.ECS;

namespace Oblelin.Game.Visitor
{
    [SelectionBase]
    [RequireComponent(typeof(NavMeshAgent))]
    [RequireComponent(typeof(BehaviorTree))]
    public class VisitorLogic_OLD : BaseNpcLogic
    {
        /// <summary>
        /// Set by ReserveInteractable and cleared by FreeInteractable, which also frees the object
        /// for other visitors.
        /// </summary>
        private VisitorInteractable m_reservedInteractable;
        private DebugCharacterStatusUI m_debugStatusUI;
        
        /// <summary>
        /// These are track names looked up in the chosen timeline: the inviter track is bound to
        /// this NPC's animator and the receiver track to the dual partner's.
        /// </summary>
        private const string RECEIVER_TRACK = "ReceiverTrack";
        private const string INVITER_TRACK = "InviterTrack";
        
        private const float TALK_CHANCE = 0.27f;
        /// <summary>
        /// Search radius in world units for NavMesh.SamplePosition; if no NavMesh point lies within
        /// it, the warp is skipped and the NPC stays where it was.
        /// </summary>
        private const float NAVMESH_SAMPLE_DISTANCE = 10f;
        /// <summary>
        /// Maximum ray length used by CheckRaycast.
        /// </summary>
        private const float RECAST_CHECK_DISTANCE = 10f;

        public bool IsInviter { get; set; }

        public VisitorInteractState InteractionState { get; set; }
        public global::Game.General.Scripts.Player.VisitorLogic DualPartner { get; set; }
        
        [SerializeField]
        private bool m_isVisitor;

        [SerializeField]
        private bool m_isEmployee;
        
        public bool NeedResetOnNewDay { get; set; }
        public bool NeedResetOnBuildingRelocated { get; set; }
        
        public System.Threading.Tasks.Task CurrentTask { get; set; }
        protected override void Awake()
        {
            base.Awake();
        }

        public override void Init(EntityManager entityManager, Entity entity)
        {
            base.Init(entityManager, entity);
            // The debug status UI is created for every NPC and shown only when the game's debug
            // status setting is on.
            m_debugStatusUI = MonoSingleton<UIFollowManager>.Instance.CreateDebugStatusUI(
                SingletonScriptableObject<VisitorGeneratorConfig>.Instance.DebugStatusUIPrefab, m_UIPivot);
            m_debugStatusUI.Setup(CharacterEntity);
            m_debugStatusUI.gameObject.SetActive(Singleton<GameData>.Instance.IsShowDebugStatus);
            
            // These serialized flags are overwritten from the entity's tag components here, so
            // inspector values only matter before Init.
            m_isVisitor = entity.Has<VisitorTagComponent>();
            m_isEmployee = entity.Has<EmployeeTagComponent>();
        }
        
        protected override void OnEnable()
        {
            base.OnEnable();
            // Listeners added here are removed in OnDisable, so a disabled NPC ignores these
            // events.
            EventBus.AddListener(PhaseEvents.NEXT_DAY, OnNewDay);
            EventBus.AddListener<(Entity, VisitorHireType)>(VisitorEvents.HIRE, OnVisitorHire);
            EventBus.AddListener<Entity>(RelocateBuildingEvent.RELOCATE_BUILDING_DONE, OnBuildingRelocated);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            EventBus.RemoveListener(PhaseEvents.NEXT_DAY, OnNewDay);
            EventBus.RemoveListener<(Entity, VisitorHireType)>(VisitorEvents.HIRE, OnVisitorHire);
            EventBus.RemoveListener<Entity>(RelocateBuildingEvent.RELOCATE_BUILDING_DONE, OnBuildingRelocated);

            // Disabling also releases the reserved interactable so that it does not stay busy.
            FreeInteractable();
        }

        private void AssignRandomPersonality()
        {
        }

        protected override void Setup()
        {
        }

        public void FreeInteractable()
        {
            // Unity's boolean check on the object is also false for a destroyed interactable, so
            // Free is skipped in that case.
            if (m_reservedInteractable)
            {
                m_reservedInteractable.Free();
                m_reservedInteractable = null;
            }

            InteractionState = VisitorInteractState.NoInteraction;
        }

        public void ReserveInteractable(VisitorInteractable interactable)
        {
            m_reservedInteractable = interactable;
            m_reservedInteractable.Reserve();
        }

        /// <summary>
        /// This binds only the inviter track to this NPC's animator and starts playback without
        /// waiting; the receiver track keeps whatever binding it had.
        /// </summary>
        public void InteractWithPlayer()
        {
            var tracks = GetTracks();
            foreach (var track in tracks)
            {
                if (track.name == INVITER_TRACK)
                {
                    Director.SetGenericBinding(track, m_animator);
                }
            }

            Director.Play();
        }

        public async System.Threading.Tasks.Task StartDualInteraction()
        {
            var tracks = GetTracks();
            foreach (var track in tracks)
            {
                if (track.name == INVITER_TRACK)
                {
                    Director.SetGenericBinding(track, m_animator);
                }

                if (track.name == RECEIVER_TRACK)
                {
                    // DualPartner must be set before this call, because its Animator is fetched
                    // here.
                    Director.SetGenericBinding(track, DualPartner.GetComponent<Animator>());
                }
            }

            Director.Play();

            // wait until finish or canceled
            await TaskUtils.WaitUntil(() => Director.state != PlayState.Playing);
        }

        /// <summary>
        /// Each call picks a random timeline from m_timelineAssets and assigns it to the Director,
        /// so the bindings and Play that follow act on this new asset.
        /// </summary>
        private System.Collections.Generic.IEnumerable<TrackAsset> GetTracks()
        {
            var random = Random.Range(0, m_timelineAssets.Count);
            var timelineAsset = m_timelineAssets[random];
            Director.playableAsset = timelineAsset;
            var tracks = (Director.playableAsset as TimelineAsset).GetOutputTracks();
            return tracks;
        }

        private void OnNewDay()
        {
            // This only records the request; ResetOnNewDay does the reset and clears the flag.
            NeedResetOnNewDay = true;
        }

        private void OnBuildingRelocated(Entity building)
        {
            NeedResetOnBuildingRelocated = true;
        }

        private void OnVisitorHire((Entity visitor, VisitorHireType type) eventData)
        {
        }

        /// <summary>
        /// Stops the agent and the director and drops any partner, leaving the NPC idle; isStopped
        /// stays true until something restarts the agent.
        /// </summary>
        public void ResetInteraction()
        {
            FreeInteractable();
            m_agent.isStopped = true;

            InteractionState = VisitorInteractState.NoInteraction;
            IsInviter = false;
            DualPartner = null;

            Director.Stop();
        }

        public void ResetOnNewDay()
        {
            ResetInteraction();

            // After the reset, the NPC is placed near a random free, non-work interactable in the
            // room it lives in, without reserving that interactable. With no LivingComponent or no
            // free interactable, the position is left as it is.
            if (ECS.Has<LivingComponent>(CharacterEntity) && VisitorInteractable.TryGetRandomInteraction(
                    ECS.Get<LivingComponent>(CharacterEntity).LivingAtRoom, out var interactable))
            {
                if (NavMesh.SamplePosition(interactable.transform.position, out var hit, NAVMESH_SAMPLE_DISTANCE,
                        NavMesh.AllAreas))
                {
                    m_agent.Warp(hit.position);
                }
            }

            // The flag is cleared even when no position was found.
            NeedResetOnNewDay = false;
        }
        
        public void ResetOnBuildingRelocated()
        {
            ResetInteraction();

            NeedResetOnBuildingRelocated = false;
        }

        private void CheckNavmeshValid()
        {
            // This only acts when the agent has left the NavMesh, snapping it to the closest
            // NavMesh point within NAVMESH_SAMPLE_DISTANCE.
            if (!m_agent.isOnNavMesh)
            {
                if (NavMesh.SamplePosition(transform.position, out var hit, NAVMESH_SAMPLE_DISTANCE, NavMesh.AllAreas))
                {
                    m_agent.Warp(hit.position);
                }
            }
        }

        private bool CheckRaycast(Transform target)
        {
            var direction = (target.position - transform.position).normalized;

            var ray = new Ray(transform.position, direction);
            // True only if the first collider hit within RECAST_CHECK_DISTANCE reports target as
            // its transform; anything in between makes it false.
            return Physics.Raycast(ray, out var hit, RECAST_CHECK_DISTANCE) && hit.transform == target;
        }

        public void OnPlayerInteractMarkerShow()
        {
        }

        public void OnPlayerInteractMarkerHide()
        {
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            if (m_debugStatusUI)
            {
                Destroy(m_debugStatusUI.gameObject);
            }
        }

        public void TeleportToBuildingEntryTiles(Entity buildingEntity)
        {
            ResetInteraction();
            
            if (buildingEntity.Has<EntryTilesComponent>())
            {
                // The entry rect's 2D point is mapped to X and Z at height 0, and the NavMesh
                // sample then finds the real ground point.
                var randomPosition = GridUtils.RandomPositionInsideRect(buildingEntity.Get<EntryTilesComponent>().EntryRect);

                if (NavMesh.SamplePosition(new Vector3(randomPosition.x, 0, randomPosition.y), out var hit, NAVMESH_SAMPLE_DISTANCE, NavMesh.AllAreas))
                {
                    m_agent.Warp(hit.position);
                }
            }
            else
            {
                Debug.LogWarning("Trying to teleport visitors inside the building which doesn't have entry tiles!");
            }
        }

        public void BuildingRelocationTeleportToBuildingEntryTile(Entity buildingEntity, Vector3 HQEntryTilePosition)
        {
            // With entry tiles, the NPC's interaction is reset before teleporting; the fallback
            // branch warps to the given HQ position without a reset.
            if (buildingEntity.Has<EntryTilesComponent>())
            {
                TeleportToBuildingEntryTiles(buildingEntity);
            }
            else
            {
                if (NavMesh.SamplePosition(HQEntryTilePosition, out var hit, NAVMESH_SAMPLE_DISTANCE, NavMesh.AllAreas))
                {
                    m_agent.Warp(hit.position);
                }
            }
        }

        public void ShowDebugStatusUI()
        {
            if (m_debugStatusUI)
            {
                m_debugStatusUI.gameObject.SetActive(true);
            }
        }
    }
}
