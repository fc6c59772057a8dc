/*
 * Runs a drone skill whose behaviour is driven by two node graphs. The skill graph is built in
 * AfterCreated and stepped once per Execute call. The drone graph exists only while the drone
 * model is active and is stepped in Update. Both graphs call back into this class through ITargets
 * and IAction: Action spawns, activates, aims, fires and removes the drone, and IsActionAllowed
 * gates those steps. InstantiateModel must run before anything touches Model, and ActivateModel
 * before the drone graph can tick.
 */
using System.Collections.Generic;
using Oblelin.Engine.Events;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using Engine.NGraph.Runtime;
using Engine.NGraph.Runtime.Nodes.Base;
using Engine.OperationGraph.Operations.Interfaces;
using Game.Combat.Scripts.Skills.AttackDrone;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New.DamageSources.Explosive;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using JacksonDunstan.NativeCollections;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Game.Combat.Scripts.Skills
{
    public class AttackDroneActiveSkill : BaseActiveSkill<AttackDroneActiveSkillConfig>, ITargets, IAction<AttackDroneAction>
    {
        /// <summary>
        /// Filled by SearchTargets with at most one living target. It stays null until the first
        /// search, so LookAtTarget needs a search to have run first.
        /// </summary>
        public IList<BaseDamageable> Targets { get; set; }
        private AttackDroneModel Model { get; set; }
        private Transform Container { get; set; }
             
        private NProcessor m_skillProcessor;
        private NProcessor m_droneProcessor;
        
        /// <summary>
        /// Seconds the drone has left. It is set from Config.Duration when the model is spawned and
        /// checked by the DIE action.
        /// </summary>
        private float m_lifeTime;
        /// <summary>
        /// Seconds until the next shot is allowed. Zero or below permits both SHOOT and
        /// RESET_SHOOT_COOLDOWN.
        /// </summary>
        private float m_shootCooldown;
        /// <summary>
        /// True from ActivateModel until DeactivateModel. It gates the timers and the drone graph
        /// in Update, and the model cleanup in Destroy.
        /// </summary>
        private bool m_isActive;

        public AttackDroneActiveSkill(AttackDroneActiveSkillConfig config) : base(config)
        {
        }
        
        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            // Both timers count down by the frame's elapsed time only while the drone is active,
            // so time before activation does not shorten its life.
            if (m_isActive)
            {
                m_lifeTime -= Time.deltaTime;
                m_shootCooldown -= Time.deltaTime;
                m_droneProcessor.Process();
            }
        }
        
        public override void AfterCreated()
        {
            base.AfterCreated();
            
            // The skill graph gets the animator and this skill under all three interfaces it may
            // query. Its nodes can then drive animation and call back here.
            m_skillProcessor = ObjectPool<NProcessor>.Pop()
                .Init(Config.GraphConfig.EntryNode, Config.GraphConfig);
            
            NTarget.Add(m_skillProcessor, Animator);
            NTarget.Add(m_skillProcessor, (ITargets)this);
            NTarget.Add(m_skillProcessor, (IAction<AttackDroneAction>)this);
            NTarget.Add(m_skillProcessor, (BaseSkill)this);
        }
        
        public override void Destroy()
        {
            base.Destroy();
            
            if(m_skillProcessor)
            {
                // The processor goes back to the pool before its targets are unregistered. If the
                // drone is still out, its model and graph are torn down as well.
                NProcessorPool.DestroyPush(m_skillProcessor);

                NTarget.Remove(m_skillProcessor, Animator);
                NTarget.Remove(m_skillProcessor, (ITargets)this);
                NTarget.Remove(m_skillProcessor, (IAction<AttackDroneAction>)this);
                NTarget.Remove(m_skillProcessor, (BaseSkill)this);
            }

            if (m_isActive)
            {
                DeactivateModel();
            }
        }

        /// <summary>
        /// Execute returns true while the skill graph is still running, so the execute node calls
        /// it again on the next tick; once the graph has finished it returns false.
        /// </summary>
        public override bool Execute()
        {
            if (m_skillProcessor.Process() != NState.RUNNING) return false;

            return true;
        }

        public bool SearchTargets()
        {
            // Replaces the search layer set in InstantiateModel with the config's dedicated target
            // layer before every search.
            Model.DamageableSearch.LayerMask = Config.TargetSearchLayer;
            var targets = Model.DamageableSearch.GetTargets(Model.transform.position, Config.Angle, Config.Radius);
            Targets = new List<BaseDamageable>();
            
            // Stops at the first living target in the order GetTargets returns, so Targets holds
            // zero or one entry. With three results where the first is dead, the second is taken.
            for (int i = 0,count = targets.Count; i < count; i++)
            {
                var target = targets[i];
                    
                if (target.IsDead == false)
                {
                    Targets.Add(target);
                    break;
                }
            }

            // Targets is a fresh list on every call, so the result reflects only this search.
            return Targets.Count > 0;
        }

        private void ResetLookAt()
        {
            // Points the drone one unit ahead along the owner's facing, turning it to match the
            // owner's forward direction.
            var currentPosition = Model.transform.position;
            var forwardDirection = Owner.Value.transform.forward;
            var lookAt = currentPosition + forwardDirection;
            
            Model.LookAt(lookAt);
        }
        
        public void LookAtTarget()
        {
            if (Targets.Count == 0)
            {
                return;
            }

            Model.LookAt(Targets[0].transform);
        }

        /// <summary>
        /// Always returns false after performing the action. DIE and any other value fall through
        /// and do nothing here.
        /// </summary>
        public bool Action(AttackDroneAction action)
        {
            switch (action)
            {
                case AttackDroneAction.SHOOT:
                    Shoot();
                    break;
                case AttackDroneAction.RESET_SHOOT_COOLDOWN:
                    ResetShootCooldown();
                    break;
                case AttackDroneAction.ACTIVATE_MODEL:
                    ActivateModel();
                    break;
                case AttackDroneAction.DEACTIVATE_MODEL:
                    DeactivateModel();
                    break;
                case AttackDroneAction.INSTANTIATE_MODEL:
                    InstantiateModel();
                    break;
                case AttackDroneAction.RESET_LOOK_AT:
                    ResetLookAt();
                    break;
            }

            return false;
        }

        public bool IsActionAllowed(AttackDroneAction action)
        {
            // Model is read for every action, so a model must have been instantiated before the
            // graph asks about any action.
            var isOnCooldown = m_shootCooldown > 0f;
            var isActive = Model.IsActive;
            
            switch (action)
            {
                case AttackDroneAction.SHOOT:
                case AttackDroneAction.RESET_SHOOT_COOLDOWN:
                    return isOnCooldown == false;
                case AttackDroneAction.ACTIVATE_MODEL:
                    return isActive == false;
                case AttackDroneAction.DEACTIVATE_MODEL:
                    return isActive;
                case AttackDroneAction.DIE:
                    return m_lifeTime <= 0f;
                default:
                    return true;
            }
        }

        private void InstantiateModel()
        {
            // The model is parented to the left-hand container without keeping its world position,
            // then set to follow the drone container. The cooldown starts at zero so the first
            // shot is allowed at once.
            Container = WeaponLogic.Containers[HumanoidWeaponLogic.L_HAND_CONTAINER_ID];
            Model = Object.Instantiate(Config.Model, Container, false);
            Model.gameObject.SetActive(true);
            Model.Follow = WeaponLogic.Containers[HumanoidWeaponLogic.DRONE_CONTAINER_ID];
            
            Model.DamageableSearch.LayerMask = LayerMask;
            Model.DamageableSearch.TargetMask = TargetMask;
            
            m_shootCooldown = 0f;
            m_lifeTime = Config.Duration;
        }

        /// <summary>
        /// Unparenting lets the drone move freely in world space. The drone graph gets its entry
        /// node and its config from DroneGraphConfig.
        /// </summary>
        private void ActivateModel()
        {
            Model.transform.parent = null;
            Model.Activate();
            
            // Unlike the skill graph, the drone graph receives only the targets and action
            // interfaces, not the animator or the skill itself.
            m_droneProcessor = ObjectPool<NProcessor>.Pop()
                .Init(Config.DroneGraphConfig.EntryNode, Config.DroneGraphConfig);
            
            NTarget.Add(m_droneProcessor, (ITargets)this);
            NTarget.Add(m_droneProcessor, (IAction<AttackDroneAction>)this);
            
            // Set last, so Update does not step the drone graph before it is registered.
            m_isActive = true;
        }

        private void DeactivateModel()
        {
            // The model object is destroyed rather than kept, so activating again needs
            // INSTANTIATE_MODEL first. The drone processor goes back to the pool, and clearing
            // m_isActive stops Update from ticking it.
            Model.Deactivate();
            Model.gameObject.SetActive(false);
            Object.Destroy(Model.gameObject);
            m_isActive = false;

            NProcessorPool.DestroyPush(m_droneProcessor);
            
            NTarget.Remove(m_droneProcessor, (ITargets)this);
            NTarget.Remove(m_droneProcessor, (IAction<AttackDroneAction>)this);
        }
        
        private void ResetShootCooldown()
        {
            // Restarts the full configured wait. IsActionAllowed permits this only once the
            // previous cooldown has run out.
            m_shootCooldown = Config.ShootCooldown;
        }
        
        private void Shoot()
        {
            // Each shot spawns a new bullet object carrying both a damage source and a damage
            // dealer. The dealer uses the owner's damage handler. The source gets its owner,
            // masks, dealer and the drone's Out transform before Init and then Enable are called.
            var bulletConfig = Config.BulletConfig;
            var damageConfig = Config.DamageDealerConfig;
            var instance = Object.Instantiate(bulletConfig.Model);
            var squareConnectorDamageSourceGameObject = instance.gameObject;
            var squareConnectorDamageSource = bulletConfig.Create(squareConnectorDamageSourceGameObject);
            var dealer = damageConfig.Create(squareConnectorDamageSourceGameObject);
            dealer.DamageHandler = Owner.Value.GetDamageHandler();
            squareConnectorDamageSource.Owner = Owner;
            squareConnectorDamageSource.LayerMask = LayerMask;
            squareConnectorDamageSource.TargetMask = TargetMask;
            squareConnectorDamageSource.DamageDealer = dealer;
            squareConnectorDamageSource.ParentTransform = Model.Out;
            squareConnectorDamageSource.Init();
            squareConnectorDamageSource.Enable();
        }
    }
}
