/*
 * Controls a sphere anomaly that can blink. A blink hides the character, warps its navigation
 * agent to a target point, turns it toward a target, shows it again and attaches a shield. Setup
 * follows the same pattern as the other anomalies for the animator and behavior tree variables. It
 * also reads the shield status effect config from the first weapon config and subscribes to the
 * damageable's detach event. The shield status effect and its VFX are paired: attaching applies
 * the effect and spawns the VFX, and detaching that effect stops and releases the VFX. Attack VFX
 * handles are kept so CancelAttack can stop them.
 */
using System.Collections;
using AK.Wwise;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Game.AI.Scripts;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Damages;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.Player.Base;
using UnityEngine;
using Oblelin.Game.Character;
using Event = AK.Wwise.Event;

namespace Oblelin.Game.AI
{
	public class SphereAnomalyLogic : AnomalyCharacterLogic
	{
		[SerializeField] private AIMovementLogic m_movementLogic;
		[SerializeField] private AIAnimationLogic m_animationLogic;

		[SerializeField, InspectorName("the delay of displaying the reappearing VFX counting from the start of the disappearing VFX, during a blink action")]
		private float m_preWarpDelay = 0.6f;
		[SerializeField, InspectorName("the delay of the small sphere itself being visible counting from the start of the reappearing VFX, during a blink action")]
		private float m_postWarpDelay = 0.4f;
		
		[SerializeField] private UserManagedVfx m_sphereShieldModel;
		[SerializeField] private Event m_shieldSpawnSFX;
		[SerializeField] private Event m_shieldVanishSFX;
		[SerializeField] private Collider m_threatCollider;
		[SerializeField] private Event m_disappearSFX;
		[SerializeField] private SelfManagedVfx m_disappearVFX;
		[SerializeField] private Event m_reappearSFX;
		[SerializeField] private SelfManagedVfx m_reappearVFX;
		[SerializeField] private Event m_attackSFX;
		[SerializeField] private SelfManagedVfx m_attackCurrentVFX;
		[SerializeField] private Transform m_leftTrailAttachPoint;
		[SerializeField] private Transform m_rightTrailAttachPoint;
		[SerializeField] private SelfManagedVfx m_whipTrailVFX;
		[SerializeField, InspectorName("the positioning of the left side of the ground hitting VFX during an attack action (x is on the width's direction, z is on the length direction)")]
		private Vector3 m_leftGroundVFXPosition = new Vector3(-0.35f, 0.0f, 0.0f);
		[SerializeField, InspectorName("the positioning of the right side of the ground hitting VFX during an attack action (x is on the width's direction, z is on the length direction)")]
		private Vector3 m_rightGroundVFXPosition = new Vector3(0.35f, 0.0f, 0.0f);
		[SerializeField, InspectorName("the rotation of the ground hitting VFX during an attack action (-90 around y axis is the front)")]
		private Vector3 m_groundVFXRotation = new Vector3(0.0f, -90.0f, 0.0f);
		[SerializeField] private SelfManagedVfx m_groundHitVFX;
		
		/// <summary>
		/// Every renderer under this object, gathered once in Awake. SetHiddenMode toggles exactly
		/// this set, so renderers added later are not affected.
		/// </summary>
		private Renderer[] m_renderes;
		private BaseVfx m_sphereShield;
		private BaseVfx m_attackCurrent;
		private BaseVfx m_leftTrail;
		private BaseVfx m_rightTrail;

		/// <summary>
		/// Shield status effect config taken from the first weapon config in Setup. It is used both
		/// to apply the shield and to recognise the shield when it is detached.
		/// </summary>
		CombatStatsStatusEffectDamageConfig m_shieldStatusEffectConfig;

		/// <summary>
		/// Handle of the running blink coroutine, which AbortBlinkProcess stops.
		/// </summary>
		private Coroutine m_hideProcess;
		public bool Hidden { get; private set; }

		protected override void Awake()
		{
			base.Awake();

			m_renderes = GetComponentsInChildren<Renderer>();
		}

		public override void DisableAI()
		{
			m_behaviorTreeManager.DisableAI();
		}

		public override void EnableAI()
		{
			m_behaviorTreeManager.EnableAI();
		}

		protected override void Setup()
		{
			m_weaponLogic.Animator = m_animator;
			m_animationLogic.Animator = m_animator;

			base.Setup();

			m_behaviorTreeManager.SetVariableValue("MovementLogic", m_movementLogic);
			m_behaviorTreeManager.SetVariableValue("Character", this);

			m_movementLogic.Agent.updateRotation = true;

			// The first weapon config must be a SphereAnomalyWeaponConfig. Otherwise the as-cast
			// gives null and the next line throws.
			SphereAnomalyWeaponConfig weaponConfig = Config.EquipmentConfig.WeaponConfigs[0] as SphereAnomalyWeaponConfig;
			
			m_shieldStatusEffectConfig = weaponConfig.ShieldStatusEffectConfig;
			// Subscribed here and unsubscribed in OnDestroy.
			Damageable.DeattachedCombatStatsStatusEffectEvent += DeattachedCombatStatsStatusEffectEvent;
			
			if(AutoEnableAI)
			{
				EnableAI();
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			Damageable.DeattachedCombatStatsStatusEffectEvent -= DeattachedCombatStatsStatusEffectEvent;
		}

		protected override void Update()
		{
			base.Update();

			if (Damageable.IsDead)
				return;

			// While hidden, the agent and movement logic are disabled, so movement is not fed.
			if (!Hidden)
			{
				m_movementLogic.Move(m_agent.velocity.ToVector2XZ());
			}
		}

		protected override void OnDeath()
		{
			base.OnDeath();

			m_weaponLogic.Disable();

			if (m_weaponLogic.TryGetWeapon(0, out BaseWeapon weapon))
				m_weaponLogic.RemoveAt(0);

			ECS.EntityManager.DestroyEntity(CharacterEntity);
		}

		/// <summary>
		/// Freezes animation by setting its speed to 0 and hides every cached renderer. It
		/// dispatches HIDE or SHOW, then switches the colliders, Damageable, agent and movement
		/// logic off or back on together.
		/// </summary>
		void SetHiddenMode(bool hide)
		{
			Hidden = hide;

			m_animator.speed = hide ? 0.0f : 1.0f;

			for(int i = 0; i < m_renderes.Length; ++i)
			{
				m_renderes[i].enabled = !hide;
			}

			EventBus.Dispatch(hide ? CharacterEvents.HIDE : CharacterEvents.SHOW, this as BaseCharacterLogic);
			m_collider.enabled = !hide;
			m_threatCollider.enabled = !hide;
			Damageable.enabled = !hide;
			// The agent is off while hidden; a blink turns it on only for the Warp call.
			m_agent.enabled = !hide;
			m_movementLogic.enabled = !hide;
		}

		private void AttachSphereAnomalyShield()
		{
			BaseWeapon weapon = m_weaponLogic.ActiveWeapon;
			// Builds the shield damage from the config and applies it to this character's own
			// Damageable through a pooled handler. The handler is pushed back to the pool once
			// applied.
			BaseDamage damage = m_shieldStatusEffectConfig.Create(weapon);
			DamageHandler handler = GetDamageHandler().ApplyDealTo(weapon, Damageable, transform.position);
			damage.Apply(handler);
			DamageHandlerPool.DestroyPush(handler);
			
			// The VFX is spawned only when none is held, so repeated calls apply the effect again
			// without a second shield visual.
			if (m_sphereShield == null)
			{
				m_sphereShield = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_sphereShieldModel).Pop();
				m_sphereShield.Play(m_shieldAttachPoint);
				m_sphereShield.transform.localScale = Vector3.one;
				m_shieldSpawnSFX.Post(m_sphereShield.gameObject);
			}
		}

		public void PlayDisappearSFX()
		{
			m_disappearSFX.Post(this.gameObject);
		}

		public void PlayReappearSFX()
		{
			m_reappearSFX.Post(this.gameObject);
		}


		/// <summary>
		/// Stops the blink coroutine and shows the character at once. Any remaining blink steps,
		/// including removing the invulnerable effect and attaching the shield, do not run.
		/// </summary>
		public void AbortBlinkProcess()
		{
			StopCoroutine(m_hideProcess);
			SetHiddenMode(false);
		}

		public void BlinkProcess(Vector3 targetPos, Transform targetObjTransform, InvulnerableDamageAffect invulnerableEffect)
		{
			m_hideProcess = StartCoroutine(DoBlinkProcess(targetPos, targetObjTransform, invulnerableEffect));
		}

		/// <summary>
		/// Timeline with the default delays: hide and play the disappear VFX at 0 s, warp and play
		/// the reappear VFX at 0.6 s, and show the character at 1.0 s. After that it removes the
		/// given invulnerable effect and attaches the shield.
		/// </summary>
		private IEnumerator DoBlinkProcess(Vector3 targetPos, Transform targetObjTransform, InvulnerableDamageAffect invulnerableEffect)
		{
			SetHiddenMode(true);

			BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_disappearVFX).Pop().Play(m_shieldAttachPoint.position, Quaternion.identity);

			// The target's position is captured before the wait, so a facing direction still
			// exists if the target object is destroyed during the delay.
			Vector3 lastTargetPos = targetObjTransform.position;
			yield return new WaitForSeconds(m_preWarpDelay);

			// The agent is switched on only so that NavMeshAgent.Warp can move it, then switched
			// off again because the character is still hidden.
			m_agent.enabled = true;
			m_agent.Warp(targetPos);
			m_agent.enabled = false;
			Vector3 diff;
			if (targetObjTransform == null)
			{
				// The direction is flattened to the XZ plane, so the turn is around the vertical
				// axis only.
				diff = (lastTargetPos - transform.position).XZ().normalized;
			}
			else
			{
				diff = (targetObjTransform.position - transform.position).XZ().normalized;
			}
			// When the target is directly above, below or at the same point, the flattened
			// direction is zero and the rotation is left unchanged.
			if (diff.sqrMagnitude > 0.0f)
				transform.rotation = Quaternion.LookRotation(diff);

			BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_reappearVFX).Pop().Play(m_shieldAttachPoint.position, Quaternion.identity);
			PlayReappearSFX();
			yield return new WaitForSeconds(m_postWarpDelay);
			SetHiddenMode(false);

			// Invulnerability ends only after the character is visible again and its colliders are
			// back on.
			Damageable.DeattachReceivingAffect(invulnerableEffect);

			AttachSphereAnomalyShield();
		}

		private void DeattachedCombatStatsStatusEffectEvent(CombatStatsStatusEffect statusEffect)
		{
			// Only the detachment of the shield's own effect config triggers cleanup; other
			// detached status effects are ignored.
			if (statusEffect.Config == m_shieldStatusEffectConfig.EffectConfig)
			{
				// The sphere shield VFX depends on its lifetime, but in case we need to remove it right away, we should do so here
				m_shieldVanishSFX.Post(m_sphereShield.gameObject);
				m_sphereShield.Stop();
				m_sphereShield.Release();
				m_sphereShield = null;
			}
		}

		public void PlayAttackSFX()
		{
			m_attackSFX.Post(this.gameObject);
		}

		public void DisplayAttackCurrent()
		{
			// Only the latest handle is kept, and CancelAttack stops that one.
			m_attackCurrent = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_attackCurrentVFX).Pop();
			m_attackCurrent.Play(m_shieldAttachPoint);
		}

		public void DisplayWhipTrail()
		{
			m_leftTrail = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_whipTrailVFX).Pop().Play(m_leftTrailAttachPoint);
			m_rightTrail = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_whipTrailVFX).Pop().Play(m_rightTrailAttachPoint);
		}

		public void DisplayGroundHit()
		{
			// The local offsets are turned into world points, so the default x of -0.35 and 0.35
			// puts the two hits on either side of the character. Its scale and rotation are taken
			// into account.
			Vector3 leftGroundPosition =  transform.TransformPoint(m_leftGroundVFXPosition);
			Vector3 rightGroundPosition = transform.TransformPoint(m_rightGroundVFXPosition);

			// The extra rotation is applied on top of the character's facing; the default of -90
			// degrees around y points the effect forward.
			Quaternion groundRotation = transform.rotation * Quaternion.Euler(m_groundVFXRotation);
			
			BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_groundHitVFX).Pop().Play(leftGroundPosition, groundRotation);
			BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_groundHitVFX).Pop().Play(rightGroundPosition, groundRotation);
		}

		public void CancelAttack()
		{
			// Each handle is stopped and cleared, so a repeated call skips it. The attack sound is
			// stopped in every case.
			if (m_attackCurrent != null && m_attackCurrent.gameObject != null)
			{
				m_attackCurrent.Stop();
				m_attackCurrent = null;
			}
			if (m_leftTrail != null)
			{
				m_leftTrail.Stop();
				m_leftTrail = null;
			}
			if (m_rightTrail != null)
			{
				m_rightTrail.Stop();
				m_rightTrail = null;
			}

			m_attackSFX.Stop(this.gameObject);
		}

		public override void ResetTarget()
		{
			m_behaviorTreeManager.ResetTarget();
		}
	}
}
