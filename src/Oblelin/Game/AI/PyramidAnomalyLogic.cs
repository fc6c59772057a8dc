/*
 * Connects a pyramid anomaly character to its behavior tree, movement and animation components,
 * and plays its sound and visual effects on request. Setup gives the animator to the weapon and
 * animation logic, runs the base setup, then passes the movement logic and this character to the
 * behavior tree as variables. It enables the AI if AutoEnableAI is set. While the character is
 * alive, each frame sends the agent's horizontal velocity to the movement logic. On death it
 * disables the weapon logic, removes the first weapon and destroys the character's ECS entity.
 */
using System.Collections;
using AK.Wwise;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Unity.AI.Navigation;
using UnityEngine;
using UnityEngine.VFX;
using Event = AK.Wwise.Event;

namespace Oblelin.Game.AI
{
	public class PyramidAnomalyLogic : AnomalyCharacterLogic
	{
		[SerializeField] private AIMovementLogic m_movementLogic;
		[SerializeField] private AIAnimationLogic m_animationLogic;

		[SerializeField] private PyramidAnomalyRay[] m_rays;
		public PyramidAnomalyRay[] Rays => m_rays;

		[SerializeField] private float m_shieldLightningVFXDuration = 3.0f;
		[SerializeField] private VisualEffect m_shieldLightningVFX;
		[SerializeField] private Vector3 m_hammerOffset = new Vector3(0.0f, 0.5f, 0.0f);
		[SerializeField] private float m_hammerLightningVFXDuration = 2.0f;
		[SerializeField] private VisualEffect m_hammerLightningVFX;
		[SerializeField] private SelfManagedVfx m_hammerStartVFX;
		[SerializeField] private Event m_rayShotEvent;

		public override void DisableAI()
		{
			m_behaviorTreeManager.DisableAI();
		}

		public override void EnableAI()
		{
			m_behaviorTreeManager.EnableAI();
		}

		public void LaunchRay()
		{
			m_rayShotEvent.Post(gameObject);
		}

		protected override void Setup()
		{
			// The animator is assigned before base.Setup, so it is already in place for whatever
			// the base setup does with these components.
			m_weaponLogic.Animator = m_animator;
			m_animationLogic.Animator = m_animator;

			base.Setup();

			m_behaviorTreeManager.SetVariableValue("MovementLogic", m_movementLogic);
			m_behaviorTreeManager.SetVariableValue("Character", this);

			// The NavMeshAgent moves the position only and does not turn the character. The sphere
			// anomaly sets this to true instead.
			m_movementLogic.Agent.updateRotation = false;

			if (AutoEnableAI)
			{
				EnableAI();
			}
		}

		public void Hammer()
		{
			BaseVfx vfx = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_hammerStartVFX).Pop().Play(transform);
			// The pooled start effect is played on this transform and then placed at
			// m_hammerOffset in local space, which defaults to half a unit up.
			vfx.transform.localPosition = m_hammerOffset;
			StartCoroutine(PlayVFX(m_hammerLightningVFX, m_hammerLightningVFXDuration));
		}

		public void PlayShieldVFX()
		{
			StartCoroutine(PlayVFX(m_shieldLightningVFX, m_shieldLightningVFXDuration));
		}

		/// <summary>
		/// Shows the effect's object for lifeTime seconds, then stops and hides it. Each call
		/// starts its own coroutine, so two calls on the same effect hide it when the earlier one
		/// finishes.
		/// </summary>
		IEnumerator PlayVFX(VisualEffect vfx, float lifeTime)
		{
			vfx.gameObject.SetActive(true);
			yield return new WaitForSeconds(lifeTime);
			vfx.Stop();
			vfx.gameObject.SetActive(false);
		}

		protected override void Update()
		{
			base.Update();

			// The base update still runs after death; only the movement step is skipped.
			if (Damageable.IsDead) return;

			m_movementLogic.Move(m_agent.velocity.ToVector2XZ());
		}

		protected override void OnDeath()
		{
			base.OnDeath();

			m_weaponLogic.Disable();

			// RemoveAt runs only when a weapon exists at index 0.
			if (m_weaponLogic.TryGetWeapon(0, out BaseWeapon weapon))
				m_weaponLogic.RemoveAt(0);

			ECS.EntityManager.DestroyEntity(CharacterEntity);
		}

		public override void ResetTarget()
		{
			m_behaviorTreeManager.ResetTarget();
		}
	}
}
