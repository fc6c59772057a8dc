/*
 * Drives a base NPC's GameObject from its ECS entity. Awake caches the behaviour tree, nav agent,
 * movement, steering, director and animator components, and Init later binds them to the entity.
 * Each frame, Update feeds the agent's velocity into steering, feeds the input logic's move vector
 * into movement, and pulls the agent back onto the navmesh if it has left it. Pointer hover enter
 * and exit are reported on the event bus.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using Game.Character.Scripts;
using Game.Character.Scripts.Settings.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.General.Scripts.Player.Base;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game;
using Oblelin.Game.AI;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.Character;
using Oblelin.Game.Dialog;
using Oblelin.Game.Item;
using Oblelin.Game.Visitor;

public class BaseNpcLogic: BaseCharacterLogic<NavMeshInputLogic, ColonistConfig>, IPointerEnterHandler, IPointerExitHandler
{
    protected NavMeshAgent m_agent;
    protected BehaviorTree m_tree;
    [SerializeField] protected Transform m_UIPivot; //pivot for floating UI

    [SerializeField] protected List<TimelineAsset> m_timelineAssets = new List<TimelineAsset>();

    public PlayableDirector         Director { get; set; }
    protected EntityManager         m_entityManager;
    protected AIMovementLogic       m_movementLogic;
    protected SteeringLogic         m_steeringLogic;

    /// <summary>
    /// Looks the config up on the entity on every access instead of caching it, so it reads the
    /// entity's current config at the time of the call.
    /// </summary>
    public BaseNPCConfig BaseNpcConfig
    {
        get
        {
            return CharacterEntity.GetConfig<BaseNPCConfig>();
        }
    }
    
    public override BaseSettingsConfig SettingsConfig => Config.SettingsConfig;
    
    protected Animator m_animator;
    private const float NAVMESH_SAMPLE_DISTANCE = 10.0f;
    
    /// <summary>
    /// Depends on Awake having cached m_tree and m_agent, and on the entity already having a
    /// Translation.
    /// </summary>
    public override void Init(EntityManager entityManager, Entity entity)
    {
        base.Init(entityManager, entity);
        m_entityManager = entityManager;
        
        // The behaviour tree reads its own entity through the "Self" shared variable, so this must
        // be set before the tree is enabled.
        m_tree.SetVariable("Self", new SharedEntity {Value = CharacterEntity });
        m_tree.EnableBehavior();
        
        // Warp places the agent at the entity's stored position without pathing there.
        m_agent.Warp(m_entityManager.GetComponentData<Translation>(CharacterEntity).Value);
        
        LiteDialogActor liteDialogActor;
        // An existing dialog actor component takes priority; otherwise one is chosen from the NPC
        // config, or from the visitor generator's default when the entity has no BaseNPCConfig,
        // and then stored on the entity so later Init calls reuse the same actor.
        if (m_entityManager.HasComponent<LiteDialogActorComponent>(CharacterEntity))
        {
            liteDialogActor = m_entityManager.GetComponentData<LiteDialogActorComponent>(CharacterEntity).LiteDialogActor;
        }
        else
        {
            liteDialogActor = CharacterEntity.HasConfig<BaseNPCConfig>() 
                ? BaseNpcConfig.LiteDialogActor
                : SingletonScriptableObject<VisitorGeneratorConfig>.Instance.LiteDialogActor;
            m_entityManager.AddComponentData(CharacterEntity, new LiteDialogActorComponent{LiteDialogActor = liteDialogActor});
        }

        // A null actor leaves the NPC with no dialog register at all.
        if (liteDialogActor != null)
        {
            var dialogRegister = gameObject.AddComponent<LiteDialogActorRegister>();
            dialogRegister.SetActor(liteDialogActor);
        }
        
        CombatStats = CharacterEntity.GetObject<CombatStatsComponent>();
    }

    protected override void Awake()
    {
        base.Awake();
        
        m_tree = GetComponent<BehaviorTree>();
        m_agent = GetComponent<NavMeshAgent>();
        m_movementLogic = GetComponent<AIMovementLogic>();
        m_steeringLogic = GetComponent<SteeringLogic>();
        Director = GetComponent<PlayableDirector>();
        m_animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Steering receives the agent's velocity on the ground plane, with the Y component dropped and
    /// Z used as the second axis.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        m_steeringLogic.Steer(new Vector2(m_agent.velocity.x, m_agent.velocity.z));
        m_movementLogic.Move(InputLogic.MoveVector2);

        CheckNavmeshValid();
    }

    protected override void Setup()
    {
    }

    /// <summary>
    /// When the agent is off the navmesh, the nearest navmesh point within 10 units in any area
    /// (mask -1) is searched for; if none is found, the agent stays where it is and the check
    /// repeats next frame.
    /// </summary>
    private void CheckNavmeshValid()
    {
        if (!m_agent.isOnNavMesh && NavMesh.SamplePosition(transform.position, out NavMeshHit navMeshHit, NAVMESH_SAMPLE_DISTANCE, -1))
        {
            m_agent.Warp(navMeshHit.position);
        }
    }
    
    /// <summary>
    /// The event carries this logic object so listeners can tell which NPC is hovered.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        EventBus.Dispatch(VisitorEvents.ON_NPC_HOVER_ENTER, this);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        EventBus.Dispatch(VisitorEvents.ON_NPC_HOVER_EXIT, this);
    }

}
