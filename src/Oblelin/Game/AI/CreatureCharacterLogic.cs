/*
 * AI creature built on AICharacterLogic that ties a behaviour tree, root-motion movement,
 * animation and weapon logic together. Awake links the animator's state behaviours back to this
 * creature, and Init places it from its ECS entity. Setup snaps it onto the navmesh, installs a
 * status effect handler that keeps move speed matched to combat stats, and gives the behaviour
 * tree its variables. Each hit flashes the renderer briefly. Death shuts down AI, movement, weapon
 * and steering, then destroys the entity, either after a dissolve or right away.
 */
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Tooling;
using Oblelin.Engine.Events;
using Oblelin.Game.Character;
using Oblelin.Localization.Zone;
using Game.Character;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.Player.Base;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.VFX;
using UnityEngine.AI;

namespace Oblelin.Game.AI
{
	[SelectionBase]
	public class CreatureCharacterLogic : AICharacterLogic, ICreatureAnimationStateHandler
    {
        /// <summary>
        /// Dissolve fades the skinned materials before destroying the entity; Custom destroys the
        /// entity as soon as OnDeath finishes its shutdown.
        /// </summary>
        public enum DeathType
        {
			Dissolve,
			Custom
        }
		
        [SerializeField]
        private DeathType m_deathType;
        [SerializeField]
        private float m_dissolveTime = 3.0f;
        [SerializeField]
        private float m_dissolveDelay = 2.0f;
		[SerializeField]
		private AK.Wwise.Event m_dissolveEvent;
        /// <summary>
        /// OnStateEnter and OnStateExit index this array by casting CreatureMotionType, so its
        /// entries follow that enum's order.
        /// </summary>
        [SerializeField]
        [EnumArray(typeof(CreatureMotionType))]
        private VisualEffect[] m_statesVFX;
        [SerializeField] 
        private float m_hitEffectDuration = 0.05f;
        [SerializeField]
        protected BehaviorTreeManager m_behaviorTreeManager;

        [SerializeField]
        protected Renderer m_renderer;
        [SerializeField]
        private RootMotionAIMovementLogic m_movementLogic;
        [SerializeField]
        private CreatureAnimationLogic m_animationLogic;
        /// <summary>
        /// Setup indexes this array by the character class and assigns the result as the renderer's
        /// shared material.
        /// </summary>
        [EnumArray(typeof(AICharacterClass))]
        [SerializeField]
        private Material[] m_classMaterials;
        
        /// <summary>
        /// Handle of the running hit flash, kept so that a new hit can stop it before starting
        /// another.
        /// </summary>
        private Coroutine m_hitCoroutine;
        
        private const string DISSOLVE_NAME = "_Dissolve";
        private const string HIT_NAME = "_UseHit";
        private const float NAVMESH_SAMPLE_RADIUS = 10f;

        public BehaviorTreeManager BehaviorManager => m_behaviorTreeManager;
        public RootMotionAIMovementLogic MovementLogic => m_movementLogic;

        protected override void Awake()
        {
            base.Awake();
            
            m_animationLogic.Animator = m_animator;
            m_lootSpawnerLogic = GetComponent<LootSpawnerLogic>();

            // Every creature state and motion behaviour on the animator receives this creature, so
            // those behaviours can reach it from animator states.
            foreach (var stateBehaviour in Animator.GetBehaviours<CreatureStateBehaviour>())
            {
                stateBehaviour.Creature = this;
            }
            
            foreach (var stateBehaviour in Animator.GetBehaviours<CreatureMotionBehavior>())
            {
                stateBehaviour.Creature = this;
            }
        }

        public override void Init(EntityManager entityManager, Entity entity)
        {
            base.Init(entityManager, entity);

            // Zone-created creatures take both position and rotation from their zone component;
            // others take only position from Translation and keep their rotation. Warp moves the
            // NavMeshAgent along with the transform.
            if (entityManager.HasComponent<CreatedZoneObjectComponent>(entity))
            {
                var zone = entityManager.GetComponentData<CreatedZoneObjectComponent>(entity);
                transform.position = zone.Position;
                m_movementLogic.Agent.Warp(zone.Position);
                transform.rotation = zone.Rotation;
                
                return;
            }
            
            var translation = entityManager.GetComponentData<Translation>(entity);
            transform.position = translation.Value;
            m_movementLogic.Agent.Warp(translation.Value);
        }

        public override void EnableAI()
        {
            m_behaviorTreeManager.EnableAI();
        }
        
        public override void ResetTarget()
        {
            m_behaviorTreeManager.ResetTarget();
        }

        /// <summary>
        /// Clears navmesh following, manual input and target rotation before the tree is disabled,
        /// so movement does not continue on the last command.
        /// </summary>
        public override void DisableAI()
        {
            m_movementLogic.FollowNavmesh = false;
            m_movementLogic.ManualInput = Vector3.zero;
            m_movementLogic.SetTargetRotation(0);
            m_behaviorTreeManager.DisableAI();
        }
        
        protected override void Setup()
        {
            // The weapon logic receives the animator before base.Setup runs.
            m_weaponLogic.Animator = m_animator;
            base.Setup();
            
            // Moves onto the nearest navmesh point within 10 units; if no point is found, the
            // creature stays where it is.
            if (NavMesh.SamplePosition(transform.position, out var hit, NAVMESH_SAMPLE_RADIUS, NavMesh.AllAreas))
            {
                m_movementLogic.Agent.Warp(hit.position);
            }
            
            // This speed is overwritten a few lines below, when RecalculateCombatStats sets it
            // from the recalculated stats.
            m_movementLogic.SpeedMultiplier = CombatStats.BaseMoveSpeed;
            m_movementLogic.FollowNavmesh = false;
            
            StatusEffectHandler = new CreatureStatusEffectHandler(this);
            StatusEffectHandler.RecalculateCombatStats();
            
            // Variables are set by name, so these strings must match the variable names in the
            // behaviour tree.
            m_behaviorTreeManager.SetVariableValue("MovementLogic", m_movementLogic);
            m_behaviorTreeManager.SetVariableValue("Character", (BaseCharacterLogic)this);
            m_behaviorTreeManager.SetVariableValue("IsChampion", IsChampion);
            m_renderer.sharedMaterial = m_classMaterials[(int)CharacterClass];
            if (AutoEnableAI)
            {
                EnableAI();
            }
        }
        
        protected override void OnDamage(float damage, IDamageSource source)
        {
            base.OnDamage(damage, source);
            // Restarts the flash on a repeated hit: the flag is cleared and the old coroutine
            // stopped, so each hit gets the full duration. Renderer.material gives this renderer
            // its own material instance, so the flag does not reach other creatures sharing the
            // class material.
            if (m_hitCoroutine != default)
            {
                m_renderer.material.SetInt(HIT_NAME, 0);
                StopCoroutine(m_hitCoroutine);
            }
            m_hitCoroutine = StartCoroutine(ShowHit());
        }
        
        private IEnumerator ShowHit()
        {
            float duration = 0;
            m_renderer.material.SetInt(HIT_NAME, 1);
            // Counts frame time after each yield, so with the 0.05 default at 60 frames per second
            // the flag stays set for about three frames.
            while(duration < m_hitEffectDuration)
            {
                yield return null;
                duration += Time.deltaTime;
            }
            m_renderer.material.SetInt(HIT_NAME, 0);
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnDeath()
        {
            // The behaviour tree is cleaned up and disabled before base.OnDeath; afterwards,
            // movement is disabled together with its agent, avoidance and collisions.
            m_behaviorTreeManager.CleanupVariables();
            m_behaviorTreeManager.DisableAI();
            base.OnDeath();
            
            m_movementLogic.FollowNavmesh = false;
            m_movementLogic.ManualInput = Vector3.zero;
            m_movementLogic.enabled = false;
            m_movementLogic.Agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
            m_movementLogic.Agent.enabled = false;
            m_movementLogic.DisableAllCollisions = true;
            m_animationLogic.Die();
            m_weaponLogic.Disable();
            // Weapon slot 0 is removed only if it holds a weapon.
            if (m_weaponLogic.TryGetWeapon(0, out _))
            {
                m_weaponLogic.RemoveAt(0);
            }
            m_steeringLogic.Remove();

            if (m_deathType == DeathType.Dissolve)
            {
                StartCoroutine(Dissolve());
                return;    
            }
            
            ECS.EntityManager.DestroyEntity(CharacterEntity);
        }
        
        protected override void Update()
        {
            base.Update();
            
            // Once the creature is dead, movement is no longer driven from input.
            if (Damageable.IsDead)
            {
                return;
            }
            
            m_movementLogic.Move(InputLogic.MoveVector2);
        }
        
        private IEnumerator Dissolve()
        {
            var materials = new List<Material>();
            
            // Renderer.materials returns this creature's own instances, so the dissolve value
            // changes only this creature.
            foreach (var renderer in GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                materials.AddRange(renderer.materials);
            }
            
            yield return new WaitForSeconds(m_dissolveDelay);
            
            m_dissolveEvent.Post(gameObject);
            // Ramps _Dissolve as t divided by m_dissolveTime: with the 3 second default, 1.5
            // seconds in gives 0.5. Together with the 2 second delay, the entity is destroyed
            // about 5 seconds after death.
            for (var t = 0f; t < m_dissolveTime; t += Time.deltaTime)
            {
                foreach (var material in materials)
                {
                    material.SetFloat(DISSOLVE_NAME, t / m_dissolveTime);
                }

                yield return null;
            }
            ECS.EntityManager.DestroyEntity(CharacterEntity);
        }

        public void OnStateEnter(CreatureMotionType state)
        {
            // Entering a motion state enables and plays its effect; exiting the state stops and
            // disables it.
            var vfx = m_statesVFX[(int)state];
            vfx.enabled = true;
            vfx.Play();
        }

        public void OnStateExit(CreatureMotionType state)
        {
            var vfx = m_statesVFX[(int)state];
            vfx.Stop();
            vfx.enabled = false;
        }

        public bool UpdateWeapon(WeaponInputData inputData)
        {
            // Returns whatever the weapon logic's input update reports for this input.
            return m_weaponLogic.InputUpdate(inputData);
        }

        /// <summary>
        /// Status effect handler that resets the movement speed multiplier from the current stats
        /// after combat stat effects are applied or removed, and after a full recalculation, so
        /// speed buffs and debuffs reach movement.
        /// </summary>
        protected class CreatureStatusEffectHandler : BaseStatusEffectHandler<CreatureCharacterLogic>
        {
            public CreatureStatusEffectHandler(CreatureCharacterLogic creatureCharacterLogic) : base(
                creatureCharacterLogic)
            {
            }

            protected override void Handle(CombatStatsStatusEffect effect)
            {
                base.Handle(effect);
                var stats = new CombatStatsDataProvider(CharacterLogic.CombatStats); 
                CharacterLogic.MovementLogic.SpeedMultiplier = stats.GetMoveSpeed();
            }

            protected override void Dispose(CombatStatsStatusEffect effect)
            {
                base.Dispose(effect);
                var stats = new CombatStatsDataProvider(CharacterLogic.CombatStats); 
                CharacterLogic.MovementLogic.SpeedMultiplier = stats.GetMoveSpeed();
            }

            protected override void Handle(DisallowStatusEffect effect)
            {
                base.Handle(effect);
            }

            public override void RecalculateCombatStats()
            {
                base.RecalculateCombatStats();
                var stats = new CombatStatsDataProvider(CharacterLogic.CombatStats);
                CharacterLogic.MovementLogic.SpeedMultiplier = stats.GetMoveSpeed();
            }
        }
    }

    /// <summary>
    /// Typed variant for creatures with one weapon class; after Setup, Weapon holds the active
    /// weapon cast to T, or null when the active weapon is another type.
    /// </summary>
    public class CreatureCharacterLogic<T> : CreatureCharacterLogic where T : BaseWeapon
    {
        public T Weapon { get; set; }

        protected override void Setup()
        {
            base.Setup();
            Weapon = m_weaponLogic.ActiveWeapon as T;
        }
    }
}
