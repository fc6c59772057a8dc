/*
 * Central controller of a drone that ties its sibling components together. Awake fetches the
 * movement, rotate, combat, interaction, projector, weapon, VFX and SFX components from the same
 * object. The owner then sets DroneConfig, PlayerSettingsConfig, FollowTarget, ThreatSource and
 * Owner and calls Init, which hands each component its config and targets and starts the behaviour
 * graph processor. Every Update searches for targets, steps the Normal, Combat and Patrol timer,
 * then processes the graph. Conversation events move the drone into or out of conversation and
 * report back once it is in position.
 */
using System.Collections;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Oblelin.Game.Interactions;
using Engine.NGraph.Runtime;
using Game.Character.Scripts.Settings.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.General.Scripts.Player.Base;
using JetBrains.Annotations;
using UnityEngine;

namespace Game.Drone
{
    [NSubject]
    public class DroneLogic : MonoBehaviour, ITargetProvider
    {
        /// <summary>
        /// Read through the game state manager singleton on every access, so the graph always sees
        /// the current state.
        /// </summary>
        [NProperty]
        public static GameState GameState => MonoSingleton<GameStateManager>.Instance.CurrentGameState;
        
        [NProperty]
        public DroneState DroneState { get; set; }
        [NProperty]
        public bool InConversation { get; private set; }
        
        public DroneConfig DroneConfig { get; set; }

        public BaseSettingsConfig PlayerSettingsConfig { get; set; }

        public Transform FollowTarget { get; set; }

        public ThreatSource ThreatSource { private get; set; }
        
        public BaseCharacterLogic Owner { get; set; }

        public DroneInteractionLogic InteractionLogic => m_interactionLogic;

        public SpringDroneMovementLogic MovementLogic => m_movementLogic;
        
        public SpringDroneRotateLogic RotateLogic => m_rotateLogic;

        public DroneVfxLogic VfxLogic => m_vfxLogic;
        public DroneSfxLogic SfxLogic => m_sfxLogic;
        
        private SpringDroneMovementLogic m_movementLogic;
        private SpringDroneRotateLogic m_rotateLogic;
        private DroneCombatLogic m_combatLogic;
        private DroneInteractionLogic m_interactionLogic;
        private DroneProjectorLogic m_projectorLogic;
        private DroneWeaponLogic m_weaponLogic;
        private DroneVfxLogic m_vfxLogic;
        private DroneSfxLogic m_sfxLogic;
        private NProcessor m_processor;

        private float m_combatTimer;

        /// <summary>
        /// ITargetProvider method, handed to the rotate logic in Init. It reports the combat aim
        /// target's position, or returns false with Vector3.zero when there is none.
        /// </summary>
        public bool GetTarget(out Vector3 target)
        {
            target = Vector3.zero;
            if (m_combatLogic.AimTarget == null) return false;
            target = m_combatLogic.AimTarget.transform.position;
            return true;
        }

        public Transform GetInteractionTarget()
        {
            // Unity's object truth test also treats a destroyed interactable as no selection.
            if (!m_interactionLogic.SelectedInteractable) return null;
            return m_interactionLogic.SelectedInteractable.transform;
        }
        
        private void Awake()
        {
            m_movementLogic = GetComponent<SpringDroneMovementLogic>();
            m_rotateLogic = GetComponent<SpringDroneRotateLogic>();
            m_combatLogic = GetComponent<DroneCombatLogic>();
            m_interactionLogic = GetComponent<DroneInteractionLogic>();
            m_projectorLogic = GetComponent<DroneProjectorLogic>();
            m_weaponLogic = GetComponent<DroneWeaponLogic>();
            m_vfxLogic = GetComponent<DroneVfxLogic>();
            m_sfxLogic = GetComponent<DroneSfxLogic>();

            // Only the weapon link is set here; the rest of the wiring waits for Init because it
            // needs config set from outside.
            m_combatLogic.WeaponLogic = m_weaponLogic;
        }
        
        private void OnEnable() => EventBus.AddListener<(bool, System.Action)>(DroneEvents.DRONE_SET_IN_CONVERSATION, SetInConversation);

        private void OnDisable() => EventBus.RemoveListener<(bool, System.Action)>(DroneEvents.DRONE_SET_IN_CONVERSATION, SetInConversation);
        
        /// <summary>
        /// Starts true, so a conversation callback fires without delay until the first change of
        /// conversation state.
        /// </summary>
        private bool m_inPosition = true;
        public void Init()
        {
            // Damage dealt by the owner counts as a combat trigger, entering Combat and refreshing
            // the hold timer.
            EventBus.WithContext(Owner).AddListener(DamageEvent.DEAL_DAMAGE_EVENT, OnPlayerAttack);

            var graphConfig = DroneConfig.GraphConfig;

            m_processor = ObjectPool<NProcessor>.Pop().Init(graphConfig.EntryNode, graphConfig);
            NTarget.Add(m_processor, this);
            NTarget.Add(m_processor, m_movementLogic);
            NTarget.Add(m_processor, m_rotateLogic);
            NTarget.Add(m_processor, m_vfxLogic);

            m_movementLogic.SetPosition(FollowTarget.position);
            m_movementLogic.FollowTarget = FollowTarget;
            m_movementLogic.Config = DroneConfig.SpringDroneMovementConfig;
            m_rotateLogic.FollowTarget = FollowTarget;
            m_rotateLogic.Config = DroneConfig.SpringDroneRotateConfig;
            m_rotateLogic.TargetProvider = this;
            m_combatLogic.Config = DroneConfig.CombatConfig;
            m_combatLogic.ThreatSource = ThreatSource;
            m_interactionLogic.DroneLogic = this;
            // Runs after DroneLogic is assigned, because the interaction Init reads DroneConfig
            // through it.
            m_interactionLogic.Init();
            m_projectorLogic.Config = DroneConfig.ProjectorConfig;
            m_projectorLogic.FollowTarget = FollowTarget;

            m_weaponLogic.TargetBitMask = PlayerSettingsConfig.TargetBitMask;
            m_weaponLogic.LayerMask = PlayerSettingsConfig.TargetLayerMask;
            m_weaponLogic.Owner = Owner;
            
            m_vfxLogic.DroneLogic = this;
            m_vfxLogic.InteractionLogic = m_interactionLogic;
        }

        private void OnDestroy()
        {
            if (m_processor)
            {
                NProcessorPool.DestroyPush(m_processor);
                NTarget.Remove(m_processor, this);
                NTarget.Remove(m_processor, m_movementLogic);
                NTarget.Remove(m_processor, m_rotateLogic);
                NTarget.Remove(m_processor, m_vfxLogic);
            }
            
            EventBus.WithContext(Owner).RemoveListener(DamageEvent.DEAL_DAMAGE_EVENT, OnPlayerAttack);
        }

        public void SetupWeapon(DroneWeaponComponent data)
        {
            var weapon = ObjectDatabase.Instance.GetObject(data.WeaponConfig) as ResearchUpgradeableWeaponConfig;
            // If the database entry is not a ResearchUpgradeableWeaponConfig, null is passed to
            // SwitchWeapon.
            m_weaponLogic.SwitchWeapon(weapon == null ? null : weapon.CurrentConfig);
        }
        
        private void OnPlayerAttack(BaseDamageEventArgs args) => UpdateCombat();
        
        private void UpdateCombat()
        {
            DroneState = DroneState.Combat;
            m_combatTimer = DroneConfig.CombatStateHoldTime;
        }

        private void Update()
        {
            // Searching first lets a found target refresh the timer before the countdown below.
            bool searchResult = SearchTargets();
            if (searchResult) DroneState = DroneState.Combat;

            // Without targets the drone stays in Combat for the hold time, then drops to Patrol for
            // 5 seconds before returning to Normal.
            if (DroneState == DroneState.Combat && !searchResult)
            {
                m_combatTimer -= Time.deltaTime;
                if (m_combatTimer < 0)
                {
                    DroneState = DroneState.Patrol;
                    // The Patrol branch below runs in the same frame, so this 5 second timer is
                    // already reduced by one deltaTime.
                    m_combatTimer = 5f;
                }
            }

            if (DroneState == DroneState.Patrol)
            {
                // The timer counts down in Combat without targets and in Patrol; Combat refreshes it
                // on every successful search.
                m_combatTimer -= Time.deltaTime;
                if (m_combatTimer < 0) DroneState = DroneState.Normal;
            }

            // Processed after the state update, so the graph sees this frame's DroneState.
            m_processor.Process();
        }

        public bool SearchTargets()
        {
            if (m_combatLogic.SearchTargets())
            {
                UpdateCombat();
                return true;
            }

            return false;
        }

        [NMethod]
        public bool CanInteract() => m_interactionLogic.QueueNotEmpty || m_interactionLogic.HasSelected;

        [NMethod]
        public void WeaponAttack()
        {
            // Outside the shooting cone, no weapon input is sent in this call.
            if (m_combatLogic.CanAttack())
                m_combatLogic.OnUpdate(true);
        }

        [NMethod]
        public void WeaponIdle()
        {
            m_combatLogic.OnUpdate(false);
        }

        private Coroutine m_delayCoroutine;
        /// <summary>
        /// Only a change of conversation state restarts the positioning delay. A repeated request
        /// just waits for the current delay to finish.
        /// </summary>
        private void SetInConversation((bool conversation, System.Action callback) eventData)
        {
            if (eventData.conversation != InConversation)
            {
                InConversation = eventData.conversation;
                m_inPosition = false;
                if (m_delayCoroutine != null)
                    StopCoroutine(m_delayCoroutine);
                // Stopping the earlier coroutine keeps a stale delay from marking the drone in
                // position early.
                m_delayCoroutine = StartCoroutine(DelaySetInPosition(DroneConfig.InConversationPositionTime));
            }

            // The callback runs once m_inPosition becomes true; the task is discarded, not
            // awaited.
            _ = TaskUtils.WaitUntil(() => m_inPosition).UnityContinueWith(() => eventData.callback?.Invoke());
        }

        private IEnumerator DelaySetInPosition(float delayTime)
        {
            // Only the Normal state waits. In other states the coroutine reaches the assignment
            // during StartCoroutine's synchronous first run, so the drone counts as in position at
            // once.
            if (DroneState == DroneState.Normal)
            {
                yield return new WaitForSeconds(delayTime);
            }
            m_inPosition = true;
        }
    }
}
