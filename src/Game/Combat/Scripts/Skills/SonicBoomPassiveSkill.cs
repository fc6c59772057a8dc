/*
 * Passive skill that runs on the owner's damage-affected-ignored event while off cooldown. It can
 * play an explosion effect and sound at the owner, runs a configured damage dealer at the owner's
 * damageable, then restarts its cooldown. Init creates the dealer and subscribes. Destroy destroys
 * the dealer and unsubscribes.
 */
using AK.Wwise;
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Game.AI.Scripts;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
	public class SonicBoomPassiveSkill : BasePassiveSkill<SonicBoomPassiveSkillConfig>
	{
		private BaseDamageDealer m_damageDealer;

		public SonicBoomPassiveSkill(SonicBoomPassiveSkillConfig config) : base(config)
		{
		}

		public override void Init()
		{
			base.Init();
			m_damageDealer = Config.DamageDealerConfig.Create(Owner.Value.gameObject);
			EventBus.WithContext(Owner.Value.Damageable).AddListener<AffectedDamageEventArgs>(DamageEvent.DAMAGE_AFFECTED_IGNORED, SonicBoom);
		}

		public override void Destroy()
		{
			base.Destroy();
			Object.Destroy(m_damageDealer);
			EventBus.WithContext(Owner.Value.Damageable).RemoveListener<AffectedDamageEventArgs>(DamageEvent.DAMAGE_AFFECTED_IGNORED, SonicBoom);
		}

		public override bool Execute()
		{
			return false;
		}

		private void SonicBoom(AffectedDamageEventArgs args)
		{
			if (IsCooldown)
			{
				return;
			}

			var damageable = Owner.Value.Damageable;

			// The audio event is posted only inside this branch, so leaving the VFX slot empty
			// also silences the sound.
			if (Config.ExplosionVfx.IsValid)
			{
				var vfx = BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.ExplosionVfx.Value);
				vfx.Pop().Play(Owner.Value.transform.position);
				
				Config.ExplosionEvent.Post(damageable.gameObject);
			}

			// The damage dealer still runs when no VFX is set; only the effect and sound are
			// optional.
			m_damageDealer.DamageHandler = GetSkillDamageHandler();
			m_damageDealer.DealTo(damageable, this, damageable.transform.position, damageable.DamageAffects);
			ResetCooldown();
		}
	}
}
