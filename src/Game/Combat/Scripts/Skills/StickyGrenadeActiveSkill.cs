/*
 * Defines a grenade throw driven by a node graph. AfterCreated pops an NProcessor for the config's
 * graph and registers the Animator and this skill as its targets. Members marked NProperty or
 * NMethod are what the graph can read or call. Execute advances the graph one step and returns
 * true while it reports RUNNING. The graph must call InstantiateModel before ReleaseModel, because
 * ReleaseModel uses the grenade, container and damage source created there.
 */
using Engine.NGraph.Runtime;
using Engine.NGraph.Runtime.Nodes.Base;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.DamageSources.Explosive;
using Game.General.Scripts.Player;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
	[NSubject]
	public class StickyGrenadeActiveSkill : BaseActiveSkill<StickyGrenadeActiveSkillConfig>
	{
		private NProcessor m_processor;

		private IThrowableExplosive m_grenade;
		private BaseDamageSource m_damageSource;

		private Transform m_container;
		private PlayerAnimationLogic m_animationLogic;

		[NProperty]
		public override Animator Animator { get; set; }

		public StickyGrenadeActiveSkill(StickyGrenadeActiveSkillConfig config) : base(config)
		{
		}

		public override void AfterCreated()
		{
			base.AfterCreated();
			// The animation logic is looked up in a shared map keyed by the owner's hash code, so
			// it must already be registered under that key.
			m_animationLogic = global::General.DataStructures.Map<int, PlayerAnimationLogic>.Get(Owner.Value.GetHashCode());
			m_processor = ObjectPool<NProcessor>.Pop().Init(Config.GraphConfig.EntryNode, Config.GraphConfig);

			NTarget.Add(m_processor, Animator);
			NTarget.Add(m_processor, this);
		}

		public override void Destroy()
		{
			base.Destroy();
			// Uses the processor's implicit bool conversion. Without a processor there is nothing
			// to return to the pool or unregister.
			if(!m_processor)
			{
				return;
			}
			NProcessorPool.DestroyPush(m_processor);
			NTarget.Remove(m_processor, Animator);
			NTarget.Remove(m_processor, this);
		}

		public override bool Execute()
		{
			var result = m_processor.Process();

			if (result == NState.RUNNING)
			{
				return true;
			}

			return false;
		}

		[NProperty]
		public bool IsNotAiming => !m_animationLogic.IsAiming;

		[NProperty]
		public bool IsNotLookAt => !m_animationLogic.IsLookAt;

		[NMethod]
		public void InstantiateModel()
		{
			// The grenade is created under the left-hand weapon container and held there until
			// ReleaseModel detaches it.
			m_container = WeaponLogic.Containers[HumanoidWeaponLogic.L_HAND_CONTAINER_ID];
			m_damageSource = Config.GrenadeConfig.Create(m_container.gameObject);
			m_damageSource.Owner = Owner;
			m_damageSource.LayerMask = LayerMask;
			m_damageSource.TargetMask = TargetMask;
			m_damageSource.DamageDealer = Config.CreateDamageDealer(m_damageSource.gameObject, Owner);
			m_damageSource.gameObject.SetActive(true);

			m_damageSource.DamageDealer.DamageHandler = GetSkillDamageHandler();
			// The power-up bonus and skill category apply to every grenade. The attribute power
			// multiplier below applies only when the skill is not a general skill.
			m_damageSource.DamageDealer.DamageHandler.ApplySkillPowerUpBonus(GetSkillPowerUpBonus()).ApplySkillCategory(Config.SkillCategory);
			if (!Config.IsGeneralSkill)
			{
				m_damageSource.DamageDealer.DamageHandler.ApplyAttributeSkillPowerMultiplier(Config.CharacterAttribute);
				
			}
			
			// ReleaseModel calls Throw through this cast. It therefore needs the damage source
			// created from GrenadeConfig to implement IThrowableExplosive.
			m_grenade = m_damageSource as IThrowableExplosive;
			Config.ThrowEvent.Post(m_damageSource.gameObject);
		}

		[NMethod]
		public void ReleaseModel()
		{
			// Unparents the grenade first, so it moves independently of the hand. It is then
			// initialised, enabled and thrown from the container's position toward the raycast
			// point.
			m_damageSource.transform.SetParent(null);
			m_damageSource.Init();
			m_damageSource.Enable();
			m_grenade.Throw(m_container.position, TargetLogic.RaycastPoint(Config.RaycastLayerMask));
		}

		/// <summary>
		/// This override and the next only forward to the base class. They exist to carry NMethod,
		/// so the graph can spend energy and restart the cooldown at its chosen step.
		/// </summary>
		[NMethod]
		public override void ReduceEnergy()
		{
			base.ReduceEnergy();
		}

		[NMethod]
		public override void ResetCooldown()
		{
			base.ResetCooldown();
		}

		[NMethod]
		public void SetAimTrue()
		{
			m_animationLogic.SetAim(true);
		}

		[NMethod]
		public void SetAimFalse()
		{
			m_animationLogic.SetAim(false);
		}

		[NMethod]
		public void SetLookAtTrue()
		{
			m_animationLogic.SetLookAt(true);
		}

		[NMethod]
		public void SetLookAtFalse()
		{
			m_animationLogic.SetLookAt(false);
		}
	}
}
