/*
 * Ties a drone and an HP regeneration bonus to combat, following global game state changes.
 * Entering Combat raises the owner's HPRegBonus, spawns and initialises a drone, and registers it
 * with the owner's drone collision resolver; leaving Combat undoes these steps. m_skillActivated
 * keeps activation and deactivation paired. Init and Destroy feed synthetic transitions through
 * the same handler, so the skill also matches the state when it starts or ends mid-combat.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Oblelin.Game.Character;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Skills.Base;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using Game.Drone;
using UnityEngine;
namespace Game.Combat.Scripts.Skills
{
    public class OrderlyDronePassiveSkill : BasePassiveSkill<OrderlyDronePassiveSkillConfig>
    {
        private float m_hpRegBonus;
        /// <summary>
        /// True between ActivateSkill and DeactivateSkill; blocks a second drone or a second bonus.
        /// </summary>
        private bool m_skillActivated;
        
        private SpringDroneLogic m_drone;
        private DronesResolveCollisionLogic m_dronesResolveCollisionLogic;
        
        public OrderlyDronePassiveSkill(OrderlyDronePassiveSkillConfig config) : base(config)
        {
            
        }
        
        public override void Init()
        {
            base.Init();
            
            EventBus.AddListener<GameStateChangeData>(GameStateEvents.StateChange, OnGameStateChange);
            
            // Treats the current state as a transition from Default, so joining during combat
            // activates at once.
            OnGameStateChange(GameState.Default, GameStateManager.Instance.CurrentGameState);
        }

        public override void Destroy()
        {
            base.Destroy();
            
            EventBus.RemoveListener<GameStateChangeData>(GameStateEvents.StateChange, OnGameStateChange);
            
            // Treats destruction as a move to Default, so an active drone and bonus are torn down.
            OnGameStateChange(GameStateManager.Instance.CurrentGameState, GameState.Default);
        }

        public override bool Execute()
        {
            return false;
        }

        private void OnGameStateChange(GameStateChangeData data)
        {
            OnGameStateChange(data.BeforeState, data.AfterState);
        }

        private void OnGameStateChange(GameState before, GameState after)
        {
            if (after == GameState.Combat && !m_skillActivated)
            {
                ActivateSkill();
                return;
            }

            // Deactivation needs the change to start from Combat; moves between two non-combat
            // states do nothing.
            if (before == GameState.Combat && m_skillActivated)
            {
                DeactivateSkill();
                return;
            } 
        }

        private void ActivateSkill()
        {
            SetInitialStats();

            EventBus.WithContext(Owner.GetHashCode()).AddListener<BaseCharacterLogic>(CharacterEvents.INITIAL_STATS_UPDATED, OnInitialStatsUpdated);
            
            // The resolver is fetched from Map by the owner's hash and kept for DeactivateSkill.
            m_dronesResolveCollisionLogic = Map<int, DronesResolveCollisionLogic>.Get(Owner.Value.GetHashCode());
            
            var owner = Owner.Value;
            var ownerTrans = owner.transform;
            var spawnPos = ownerTrans.position;

            InstantiateModel();
            m_drone.Owner = Owner;
            m_drone.ThreatSource = Map<int, ThreatSource>.Get(Owner.Value.GetHashCode());
            // A delegate rather than a handler, so the drone gets a fresh DroneSkill handler each
            // time it asks.
            m_drone.GetDamageHandler = GetDamageHandler;
            m_drone.LayerMask = LayerMask;
            m_drone.TargetMask = TargetMask;
            m_drone.SetPosition(spawnPos);
            // The drone is set up and initialised before ActivateModel, and registered for
            // collision resolution only after it is active.
            m_drone.Init();
            
            ActivateModel();

            m_dronesResolveCollisionLogic.Add(m_drone.DroneMovementLogic);
            
            m_skillActivated = true;
        }

        private void DeactivateSkill()
        {
            EventBus.WithContext(Owner.GetHashCode()).RemoveListener<BaseCharacterLogic>(CharacterEvents.INITIAL_STATS_UPDATED, OnInitialStatsUpdated);
            
            RevertInitialStats();
            
            m_dronesResolveCollisionLogic.Remove(m_drone.DroneMovementLogic);

            DeactivateModel();
            
            m_skillActivated = false;
        }
        
        private void InstantiateModel()
        {
            // A new drone is created and cast to SpringDroneLogic on every activation; its game
            // object is destroyed on deactivation.
            m_drone = Config.DroneConfig.Create() as SpringDroneLogic;
        }
        
        private void ActivateModel()
        {
            // Clearing the parent puts the drone's transform in world space instead of following a
            // parent.
            m_drone.transform.parent = null;
            m_drone.Activate();
        }

        private void DeactivateModel()
        {
            // Skips teardown when the drone is already inactive.
            if (!m_drone.IsActive)
            {
                return;
            }
            
            m_drone.Deactivate();
            
            Object.Destroy(m_drone.gameObject);
        }
        
        private void OnInitialStatsUpdated(BaseCharacterLogic characterLogic)
        {
            SetInitialStats();
        }
        
        private void SetInitialStats()
        {
            var handler = GetSkillDamageHandler(SkillCategory.HealingSkill);
            // The HealingSkill handler only evaluates the formula and goes straight back to the
            // pool.
            m_hpRegBonus = handler.ApplyDamageDefault().ApplyAttributeFormula(Config.HPRegBonusFormula).CalculateAttributeFormula();
            DamageHandlerPool.DestroyPush(handler);
            // Also runs on each INITIAL_STATS_UPDATED, adding the newly computed bonus.
            Owner.Value.InitialCombatStats[StatKey.HPRegBonus] += m_hpRegBonus;
        }
        
        private void RevertInitialStats()
        {
            Owner.Value.InitialCombatStats[StatKey.HPRegBonus] -= m_hpRegBonus;
            // Zeroed so a repeated revert subtracts nothing.
            m_hpRegBonus = 0f;
        }

        private DamageHandler GetDamageHandler()
        {
            return GetSkillDamageHandler(SkillCategory.DroneSkill);
        }
    }
}
