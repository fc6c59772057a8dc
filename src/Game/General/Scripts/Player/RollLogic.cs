/*
 * Manages roll charges and the start and end of a roll. Two node-graph processors are built from
 * the config's first two entry nodes and run every Update, with this component, and for the roll
 * graph its Animator, registered as targets. Charges are derived from one filling time: each full
 * RechargeTime counts as a charge, the total is capped at MaxChargeTime, and a roll subtracts one
 * RechargeTime. RollStart turns off enemy collisions, dispatches the start event and starts the
 * movement coroutine, and RollEnd reverses this. MovementLogic and AnimationLogic must be assigned
 * before Start and before any roll.
 */
using Oblelin.Engine.Events;
using UnityEngine;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.Combat.Scripts.Weapons_New;
using Engine.NGraph.Runtime;
using System;
using Animator = UnityEngine.Animator;

// ReSharper disable once CheckNamespace
namespace Game.General.Scripts.Player {
	[NSubject]
	public class RollLogic : MonoBehaviour {
		private static readonly int POWER_ROLL_DISTANCE = Shader.PropertyToID("Distance");
		
		[SerializeField]
		private NGraphConfig m_graphConfig;

		[SerializeField]
        private SelfManagedVfxNullable m_powerRollVfx;
		
		private NProcessor m_graphProcessor;
		private NProcessor m_rechargeProcessor;
		
		private PlayerInputLogic m_inputLogic;
		private Vector3 m_direction;
		private Vector3 m_startPos;

		private float m_rechargeFillingTime;
		
		public PlayerMovementLogic MovementLogic { get; set; }
		public PlayerAnimationLogic AnimationLogic { get; set; }
		public int MaxCharges { get; set; }
		public float RechargeTime { get; set; }
		public float MaxChargeTime { get; set; }

		public int Charges { get; private set; }
		
		/// <summary>
		/// For example, with RechargeTime 2 and a filling time of 3.5, there is a charge available
		/// and CurrentSlotFillingTime is 1.5.
		/// </summary>
		public bool HasCharges => m_rechargeFillingTime >= RechargeTime;

		public float CurrentSlotFillingTime => m_rechargeFillingTime % RechargeTime;

		[NProperty]
		public RollType RollType { get; private set; }
		
		[NProperty]
		public bool IsPowerRoll => AnimationLogic.IsPowerRoll;

		[NProperty]
		public bool IsRolling { get; private set; }

		[NProperty]
		public bool IsRecharging => m_rechargeFillingTime < MaxChargeTime;

		[NProperty]
		public GameObject GameObject => gameObject;

		[NProperty]
		public Animator Animator => AnimationLogic.Animator;

		public event Action<int> ChargesIncreased;
		public event Action<int> ChargesDecreased;
		
		#region Unity calls

		/// <summary>
		/// The config needs at least two entry nodes: index 0 is the roll graph and index 1 is the
		/// recharge graph. Registering the Animator reads AnimationLogic, which therefore has to be
		/// set before Start.
		/// </summary>
		private void Start() {
			m_graphProcessor = ObjectPool<NProcessor>.Pop().Init(m_graphConfig.EntryNodes[0], m_graphConfig);
			m_rechargeProcessor = ObjectPool<NProcessor>.Pop().Init(m_graphConfig.EntryNodes[1], m_graphConfig);
			
			NTarget.Add<RollLogic>(m_graphProcessor, this);
			NTarget.Add<Animator>(m_graphProcessor, Animator);
			
			NTarget.Add<RollLogic>(m_rechargeProcessor, this);
		}

		private void OnDestroy() {
			NProcessorPool.DestroyPush(m_graphProcessor);
			NProcessorPool.DestroyPush(m_rechargeProcessor);
			
			NTarget.Remove<RollLogic>(m_graphProcessor, this);
			NTarget.Remove<Animator>(m_graphProcessor, Animator);
			
			NTarget.Remove<RollLogic>(m_rechargeProcessor, this);
		}

		private void Update() {
			// Recharge is processed before the roll graph, so a charge gained this frame is
			// already counted when the roll graph runs.
			m_rechargeProcessor.Process();
			m_graphProcessor.Process();
		}
		#endregion

		public void Roll(PlayerInputLogic inputLogic, Vector3 direction) {
			m_inputLogic = inputLogic;
			m_direction = direction;
			// The roll type is fixed from the animation's power-roll flag before RollStart runs.
			RollType = IsPowerRoll ? RollType.POWER : RollType.REGULAR;
			RollStart();
		}

		#region NMethods

		[NMethod]
		public bool Recharge() {
			// This returns true when the charge count did not change. For example, with
			// RechargeTime 1, going from 0.95 to 1.01 sets Charges to 1 and this returns false.
			return !Recharge(Time.deltaTime);
		}

		[NMethod]
		public void ChargeIncreased() {
			ChargesIncreased?.Invoke(Charges);
		}

		[NMethod]
		public void RollStart() {
			IsRolling = true;
			EventBus.Dispatch(RollEvents.START);
			
			// Charges is not recomputed here, so ChargesDecreased receives the count from before
			// this roll; the next Recharge call floors the new filling time.
			m_rechargeFillingTime -= RechargeTime;
			ChargesDecreased?.Invoke(Charges);
			
			MovementLogic.EnableEnemyCollisions = false;
			MovementLogic.Roll(m_inputLogic, m_direction);
		}

		[NMethod]
		public void RollEnd() {
			MovementLogic.EnableEnemyCollisions = true;
			RollType = RollType.NONE;
			IsRolling = false;
			EventBus.Dispatch(RollEvents.END);
		}

		[NMethod]
		public void PowerRollVfxBegin() {
			// The start position is kept so that PowerRollVfxEnd can stretch the effect from here
			// to the position where the roll ends.
			m_startPos = transform.position;
		}

		[NMethod]
		public void PowerRollVfxEnd() {
			if (m_powerRollVfx.IsNull) {
				return;
			}
			// A pooled effect is placed at the start point, turned along the travel direction and
			// given the travelled length as its Distance property.
			var effect = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_powerRollVfx).Pop();
			var vfx = effect.Play(m_startPos, transform.rotation).VisualEffects[0];
			var delta = transform.position - m_startPos;
			vfx.transform.rotation = Quaternion.LookRotation(delta);
			vfx.SetFloat(POWER_ROLL_DISTANCE, delta.magnitude);
			vfx.Play();
		}
		#endregion

		#region Recharge

		/// <summary>
		/// For example, with RechargeTime 1.5 and MaxChargeTime 4, two charges give a filling time
		/// of 3.0. Three charges give 4.5, which is clamped to 4, yet Charges is still stored as 3.
		/// </summary>
		public void SetCharges(int charges) {
			Charges = charges;
			m_rechargeFillingTime = charges * RechargeTime;
			m_rechargeFillingTime = Mathf.Clamp(m_rechargeFillingTime, 0.0f, MaxChargeTime);
		}
		
		/// <summary>
		/// The percent is a fraction of one RechargeTime: 0.25 with RechargeTime 4 adds one second.
		/// The increase event fires only when a whole charge is crossed.
		/// </summary>
		public void ReduceCooldown(float percent) {
			if (!IsRecharging) {
				return;
			}
			if (Recharge(RechargeTime * percent)) {
				ChargeIncreased();
			}
		}

		/// <summary>
		/// For example, with RechargeTime 2 and MaxChargeTime 6, filling 3.8 plus 0.5 gives 4.3,
		/// and floor(4.3 / 2) = 2 charges, up from 1, so this returns true.
		/// </summary>
		private bool Recharge(float time) {
			var charges = Charges;
			m_rechargeFillingTime = Mathf.Clamp(m_rechargeFillingTime + time, 0.0f, MaxChargeTime);
			Charges = Mathf.FloorToInt(m_rechargeFillingTime / RechargeTime);
			return Charges != charges;
		}

		#endregion
	}
}
