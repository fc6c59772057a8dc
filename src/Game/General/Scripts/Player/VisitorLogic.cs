/*
 * Visitor character built on PlayerCharacterLogic. Awake gathers the navmesh agent, dual
 * interaction, needs, behavior tree and input components and removes any preset
 * LiteDialogActorRegister, which Init replaces with one built from the entity's stored actor, the
 * NPC config or the generator default. Setup links the dual interaction and needs logic to this
 * visitor, picks a random personality if none is set and starts the behavior tree. New day and
 * hire listeners live between Initialize and Deinitialize; a new day or entering planning sets
 * NeedsReset, which ResetInteraction clears.
 */
using BehaviorDesigner.Runtime;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.AI;
using Oblelin.Game.Character;
using Oblelin.Game.Dialog;
using Oblelin.Game.Phase;
using Oblelin.Game.Story;
using Oblelin.Game.Visitor;
using Oblelin.Game.Visitor.Needs;
using Game.Visitor.Scripts;
using Unity.Entities;
using UnityEngine;
using UnityEngine.AI;

namespace Game.General.Scripts.Player
{
    public class VisitorLogic : PlayerCharacterLogic, IInteractionReset
    {
        /// <summary>
        /// Only the vertical part of Physics.gravity is read, once, when the class is initialized.
        /// </summary>
        private readonly static Vector3 GRAVITY = new Vector3(0f, Physics.gravity.y, 0f);

        [SerializeField] StoryNPC m_storyNPC;

        NavMeshAgent m_navMeshAgent;
        BehaviorTree m_behaviorTree;
        VisitorNeedsLogic m_needsLogic;
        VisitorInputLogic m_inputLogic;
        bool m_hasBehaviorTree;

        public NavMeshAgent NavMeshAgent { get { return m_navMeshAgent; } }
        /// <summary>
        /// Looked up on each access; check HasBaseNpcConfig first, as InitLiteDialog does.
        /// </summary>
        public BaseNPCConfig BaseNpcConfig => ECS.GetConfig<BaseNPCConfig>(CharacterEntity);
        public bool HasBaseNpcConfig => ECS.HasConfig<BaseNPCConfig>(CharacterEntity);
        public VisitorDualInteractionLogic DualInteractionLogic { get; private set; }
        public VisitorNeedsLogic NeedsLogic { get { return m_needsLogic; } }

        public StoryNPC GetStoryNPCType() { return m_storyNPC; }

        public bool NeedsReset { get; set; }
        public bool GoToInteraction { get; set; }

        protected override void Awake()
        {
            base.Awake();
            m_navMeshAgent = GetComponent<NavMeshAgent>();
            DualInteractionLogic = GetComponent<VisitorDualInteractionLogic>();
            m_needsLogic = GetComponent<VisitorNeedsLogic>();
            m_hasBehaviorTree = TryGetComponent(out m_behaviorTree);
            m_inputLogic = GetComponent<VisitorInputLogic>();

            // A register already on the object is removed here; InitLiteDialog adds a fresh one
            // once the entity is known.
            if (gameObject.TryGetComponent<LiteDialogActorRegister>(out var component))
            {
                Destroy(component);
            }

        }

        public override void Init(EntityManager entityManager, Entity entity)
        {
            base.Init(entityManager, entity);
            InitLiteDialog();
        }

        protected override void Initialize()
        {
            base.Initialize();
            EventBus.AddListener(PhaseEvents.NEXT_DAY, OnNewDay);
            EventBus.AddListener<(Entity, VisitorHireType)>(VisitorEvents.HIRE, OnVisitorHire);
        }

        protected override void Deinitialize()
        {
            base.Deinitialize();
            EventBus.RemoveListener(PhaseEvents.NEXT_DAY, OnNewDay);
            EventBus.RemoveListener<(Entity, VisitorHireType)>(VisitorEvents.HIRE, OnVisitorHire);
        }

        protected override void Setup()
        {
            base.Setup();

            DualInteractionLogic.Animator = Animator;
            DualInteractionLogic.Owner = this;

            if (m_needsLogic)
            {
                m_needsLogic.Owner = this;
                m_needsLogic.Init();
            }

            // Default is treated as unset and replaced with a random personality.
            if (m_storyNPC == StoryNPC.Default)
            {
                m_storyNPC = VisitorPersonalityHelper.GetRandomPersonality(this);
            }

            if (m_behaviorTree != null)
            {
                // The tree receives this visitor as its Character variable before it is enabled.
                m_behaviorTree.SetVariable("Character", (SharedCharacterLogic)this);
                m_behaviorTree.EnableBehavior();
            }
        }


        void OnVisitorHire((Entity entity, VisitorHireType type) eventData)
        {
            // HIRE is dispatched for any visitor, so only the matching entity re-rolls its
            // personality.
            if (CharacterEntity == eventData.entity)
            {
                m_storyNPC = VisitorPersonalityHelper.GetPersonalityOnHire(this);
            }
        }

        /// <summary>
        /// An actor already stored on the entity is reused, so repeated Init keeps the same actor;
        /// otherwise the choice is stored for later. A null actor adds no register.
        /// </summary>
        private void InitLiteDialog()
        {
            LiteDialogActor actor;

            if (ECS.HasObject<LiteDialogActorComponent>(CharacterEntity))
            {
                actor = ECS.GetObject<LiteDialogActorComponent>(CharacterEntity).LiteDialogActor;
            }
            else
            {
                actor = HasBaseNpcConfig ? BaseNpcConfig.LiteDialogActor : SingletonScriptableObject<VisitorGeneratorConfig>.Instance.LiteDialogActor;
                ECS.AddObject(CharacterEntity, new LiteDialogActorComponent { LiteDialogActor = actor });
            }

            if (actor != null)
            {
                var actorRegister = gameObject.AddComponent<LiteDialogActorRegister>();
                actorRegister.SetActor(actor);
            }
        }

        void OnNewDay() { NeedsReset = true; }

        public void ResetInteraction()
        {
            NeedsReset = false;
            DualInteractionLogic.ResetInteraction();
        }

        protected override void OnGameStateChange(GameStateChangeData changeData)
        {
            base.OnGameStateChange(changeData);

            // Entering planning stops the tree, zeroes movement and flags a reset; leaving
            // planning restarts the tree with movement zeroed again.
            if (changeData.AfterState == GameState.BasePlanning)
            {
                if (m_hasBehaviorTree) { m_behaviorTree.DisableBehavior(); }
                m_inputLogic.SetMoveVector(Vector2.zero);
                NeedsReset = true;
            }

            if (changeData.BeforeState == GameState.BasePlanning)
            {
                if (m_hasBehaviorTree) { m_behaviorTree.EnableBehavior(); }
                m_inputLogic.SetMoveVector(Vector2.zero);
            }
        }

        protected override void OnAnimatorMove()
        {
            // During a timeline or while heading to an interaction, root motion drives the
            // transform directly.
            if (AnimationLogic.IsTimeline || GoToInteraction)
            {
                transform.position = Animator.rootPosition;
                transform.rotation = Animator.rootRotation;
                return;
            }

            // Otherwise only gravity is applied here each frame; with y at -9.81 and a delta of
            // 0.02 the character moves down about 0.196 units.
            var deltaTime = Time.deltaTime;
            var gravity = GRAVITY * deltaTime;

            CharacterController.Move(gravity);
        }

        /// <summary>
        /// Overrides with an empty body, so no base AfterSetupStats logic runs for visitors.
        /// </summary>
        protected override void AfterSetupStats()
        {
        }
    }
}
