/*
 * Runs the one-time restoration of a derelict building when the player interacts with it. Awake
 * adds a warehouse item requirement if repair resources are configured. Start hooks an animation
 * event near the end of the first clip and finds the linked ECS entity. OnInteractStart, guarded
 * by m_executed, shows the hidden objects, plays the entry animation and starts the cutscene and
 * the repair. FinishCleanup is reached from the animation event or from Skip. It spawns the target
 * building at the derelict's transform, clears its tiles from the zone's map buffer, and waits for
 * BUILDING_INSTANTIATED before destroying the derelict's GameObject and entity.
 */
using Oblelin.Engine;
using Oblelin.Engine.ActionGraph;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.Transform;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.Building;
using Oblelin.Game.Cutscene;
using Oblelin.Game.Dialog;
using Oblelin.Game.Interactions;
using Oblelin.Game.Interactions.InteractionRequirements;
using Oblelin.Game.Storage;
using Oblelin.Game.UI;
using System;
using System.Collections.Generic;
using Unity.Mathematics;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    public class DerelictBuildingInteractionExecutor : BaseInteractionExecutor, ICutscene
    {
        /// <summary>
        /// Number of seconds before the end of the clip at which the cleanup animation event fires.
        /// </summary>
        private const float DEFAULT_RECLAIM_END_TIME_OFFSET = 0.2f;

        /// <summary>
        /// Start treats a value of zero as unset and replaces it with the default.
        /// </summary>
        [SerializeField] private float m_reclaimEndTimeOffset = DEFAULT_RECLAIM_END_TIME_OFFSET;
        /// <summary>
        /// When true, the restored building gets UndestructibleTagComponent.
        /// </summary>
        [SerializeField] private bool m_makeUndestructible = true;
        
        [SerializeField]
        private DerelictBuildingConfig m_derelictBuildingConfig;

        [SerializeField]
        private Animator m_animator;

        [SerializeField]
        private GameObject m_root;

        /// <summary>
        /// These objects are switched on with SetActive(true) when the interaction starts.
        /// </summary>
        [SerializeField]
        private GameObject[] m_disabledObjects;

        [SerializeField]
        private GameObject m_interactableObject;

        [SerializeField]
        private List<ActionLogic> m_actionLogics;

        [SerializeField]
        private List<ActionConfig> m_actionConfigs;

        [SerializeField]
        private PostWwiseEvent m_postWwiseEvent;

        /// <summary>
        /// Found in Start through EntityInject in a parent. FinishCleanup reads LocalToWorld and
        /// OccupiedTilesComponent from this entity, so DerelictBuildingInitSystem must already have
        /// set it up.
        /// </summary>
        private Entity m_entity;
        /// <summary>
        /// Set by FinishCleanup. It lets CleanupAnimationEnd return early when Skip has already run
        /// the cleanup, so the restoration does not run twice.
        /// </summary>
        private bool m_animationEnded;
        /// <summary>
        /// Set on the first interaction and reset only in Start, so any later interaction is
        /// ignored.
        /// </summary>
        private bool m_executed;

        private static readonly int START_TRIGGER_ID = Animator.StringToHash("StartTrigger");
        private static readonly int ENTRY_STATE_ID = Animator.StringToHash("Entry");
        private static readonly int FINISH_STATE_ID = Animator.StringToHash("");

        public override ConfigId ConfigId => m_derelictBuildingConfig.Id;
        public override InteractionType InteractionType => InteractionType.Derelict;
        public override string ObjectName => string.Empty;

        public event Action OnStop;

        private void Awake()
        {
            // The repair requirement is added only when the config says resources are needed, so
            // buildings that need none stay free to restore.
            if (m_derelictBuildingConfig.HasRequiredResources)
            {
                var repairRequirement = new ItemRequirement(StorageType.Warehouse, m_derelictBuildingConfig.RepairResourcesRequired);
                RequirementContainer.AddRequirement(repairRequirement);
            }

            // Replaces the serialized reference with the component on the animator's GameObject.
            // Skip calls Stop on it.
            m_postWwiseEvent = m_animator.gameObject.GetComponent<PostWwiseEvent>();
        }

        public override void OnInteractStart(global::General.DataStructures.MapNullable<global::Game.General.Scripts.Player.Base.BaseCharacterLogic> character)
        {
            if (m_executed)
            {
                return;
            }

            m_executed = true;

            for (int i = 0; i < m_disabledObjects.Length; i++)
            {
                m_disabledObjects[i].SetActive(true);
            }

            m_animator.SetTrigger(START_TRIGGER_ID);
            // Forces the entry state to start from normalized time 0. m_animationEnded is cleared
            // so the later animation event can run the cleanup.
            m_animator.Play(ENTRY_STATE_ID, -1, 0f);
            m_animationEnded = false;

            InvokeOnFinished();

            // Hides the interactable object so the building cannot be picked again while it is
            // being restored.
            m_interactableObject.SetActive(false);

            CutsceneLogic.Play(this);

            DerelictBuilding.StartRepair(this);
        }

        public override void OnInteractFailed()
        {
            // Plays the global "interaction unavailable" dialog at low priority and passes the
            // interaction type as an int property. If no graph is configured, nothing is shown.
            var graph = SingletonScriptableObject<GlobalUIConfig>.Instance.InteractionUnavailableLiteDialog;
            if (graph != null)
            {
                Singleton<DialogExecuteManager>.Instance.Play(
                    graph,
                    DialogPriority.Low,
                    properties: new[] { Property.Create("InteractionTypeInt", (int)InteractionType) });
            }
        }

        /// <summary>
        /// Called by name from the animation event added in Start.
        /// </summary>
        private void CleanupAnimationEnd()
        {
            if (m_animationEnded)
            {
                return;
            }

            FinishCleanup();
        }

        private void FinishCleanup()
        {
            OnStop?.Invoke();

            DerelictBuilding.FinishRepair(this);

            ActionSystem.ExecuteActionLogics(gameObject, m_actionLogics);
            ActionSystem.ExecuteActionConfigs(gameObject.name, m_actionConfigs);

            // Set before the new building is spawned, so an animation event that arrives after
            // Skip returns at once.
            m_animationEnded = true;

            // The new building gets both init components at the derelict's world position and
            // rotation, marked as coming from a Derelict source and with placement animation
            // turned on.
            var restoredBuilding = m_derelictBuildingConfig.TargetBuildingConfig.CreateEntity();
            var transform = m_entity.Get<LocalToWorld>();

            restoredBuilding.Add(new BuildingInitComponent
            {
                Position = transform.Position,
                Rotation = transform.Rotation,
                InitSource = BuildingInitSource.Derelict
            });
            restoredBuilding.Add(new BuildingPlacementInitComponent
            {
                Position = transform.Position,
                Rotation = transform.Rotation,
                Animate = true
            });
            if (m_makeUndestructible) restoredBuilding.Add<UndestructibleTagComponent>();
            restoredBuilding.Add<SpawnComponent>();

            // Frees the footprint by setting each tile in the rect to Entity.Null in the zone's
            // map entity buffer, with the max edges excluded. For example, xMin 2, xMax 4, yMin 5,
            // yMax 6 clears (2,5) and (3,5).
            var rect = m_entity.Get<OccupiedTilesComponent>().OccupiedTiles;
            var system = ECS.GetExistingSystem<CurrentZoneSystemGroup>();
            var buffer = ECS.EntityManager.GetBuffer<Oblelin.Game.BaseCamp.BasePlanning.Terrain.MapEntityData>(system.CurrentZoneEntity).Reinterpret<Entity>();
            var settings = system.MapSettings;
            for (int x = rect.xMin; x < rect.xMax; x++)
            {
                for (int y = rect.yMin; y < rect.yMax; y++)
                {
                    var index = Oblelin.Game.BaseCamp.BasePlanning.Terrain.GridUtils.GridToIndex(new int2(x, y), settings.MapSize);
                    buffer[index] = Unity.Entities.Entity.Null;
                }
            }
            // Removed after the tiles are cleared, since the loop above needs the rect.
            m_entity.Remove<OccupiedTilesComponent>();

            // The listener is registered before the restored event is dispatched. The derelict's
            // objects stay until a matching building controller reports that it has been created.
            EventBus.AddListener<BuildingController>(BuildingEvents.BUILDING_INSTANTIATED, OnBuildingInstantiated);
            EventBus.Dispatch(BuildingEvents.DERELICT_BUILDING_RESTORED);
        }

        private void OnBuildingInstantiated(BuildingController buildingController)
        {
            // Instantiation events for other buildings are ignored, and the listener is removed
            // only when the target config matches.
            if (buildingController.Config != m_derelictBuildingConfig.TargetBuildingConfig)
            {
                return;
            }

            EventBus.RemoveListener<BuildingController>(BuildingEvents.BUILDING_INSTANTIATED, OnBuildingInstantiated);

            Destroy(m_root);
            ECS.EntityManager.DestroyEntity(m_entity);
        }

        private void Start()
        {
            var cleanupAnimationEnd = new AnimationEvent
            {
                functionName = "CleanupAnimationEnd"
            };

            if (m_reclaimEndTimeOffset == 0)
            {
                m_reclaimEndTimeOffset = DEFAULT_RECLAIM_END_TIME_OFFSET;
            }

            AnimationClip animationClip = m_animator.runtimeAnimatorController.animationClips[0];
            // The event time is the clip length minus the offset. For example, a 3.0 s clip with a
            // 0.2 offset fires cleanup at 2.8 s. Only the first clip of the controller is used.
            cleanupAnimationEnd.time = animationClip.length - m_reclaimEndTimeOffset;
            animationClip.AddEvent(cleanupAnimationEnd);

            EntityInject entityInject = GetComponentInParent<EntityInject>();
            m_entity = entityInject.Entity;

            m_executed = false;
        }

        bool ICutscene.DisplayUI => false;

        /// <summary>
        /// Stops the audio, jumps the animator to the finish state at normalized time 1 with no
        /// cross-fade, then runs the cleanup directly instead of waiting for the animation event.
        /// </summary>
        void ICutscene.Skip()
        {
            m_postWwiseEvent.Stop();

            m_animator.CrossFade(FINISH_STATE_ID, 0f, -1, 1f);
            FinishCleanup();
        }

        void ICutscene.Play()
        {
            
        }
    }
}
