using UnityEngine;
using Oblelin.Game.AI;
using Oblelin.Engine;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.Weapons.Melee;

namespace Oblelin.Game.Combat
{
	/// <summary>
	/// Melee weapon for the shell creature built from three ShellHand damage sources: left paw,
	/// right paw and a top-down strike, each created inactive. Primary input queues a swipe and
	/// secondary input queues a top-down attack; each queue enables one source, disables it and
	/// then waits for the attack-over flag, all gated by animator flags. The animator's left-attack
	/// flag chooses the paw, and the underground flag chooses between surfacing to strike and a
	/// plain top-down attack. SpawnShellMine launches a crystal mine from near the owner's spawn
	/// point. The owner is cast to ShellCharacterLogic, so these paths need that owner type.
	/// </summary>
	public class ShellWeapon : BaseWeapon<ShellWeaponConfig, MeleeWeaponModel>
	{
		private const string LEFT_CONTAINER = "LEFT_HAND_CONTAINER";
		private const string RIGHT_CONTAINER = "RIGHT_HAND_CONTAINER";
		private int m_leftContainerID;
		private int m_rightContainerID;
		
		private ShellHand m_leftHandDamageSource;
		private ShellHand m_rightHandDamageSource;
		private ShellHand m_topDownDamageSource;
		
		private const float MINE_SPAWN_RADIUS = 0.25f;
		
		private bool ConditionMeleeDamage() => !Animator.GetBool(AnimationParams.MELEE_DAMAGE_HASH);
		private bool ConditionMeleeDamageStop() => !Animator.GetBool(AnimationParams.MELEE_DAMAGE_STOP_HASH);
		private bool ConditionAttackOver() => !Animator.GetBool(AnimationParams.IS_ATTACK_OVER_HASH);

		public ShellWeapon(ShellWeaponConfig config) : base(config)
		{
			// Container names are hashed to match the keys of Containers.
			m_leftContainerID = Animator.StringToHash(LEFT_CONTAINER);
			m_rightContainerID = Animator.StringToHash(RIGHT_CONTAINER);
		}

		public override void Init()
		{
			Transform leftHandContainer = Containers[m_leftContainerID];
			Transform rightHandContainer = Containers[m_rightContainerID];
			
			// The same paw prefab is instantiated twice, once under each hand container.
			MeleeWeaponModel leftPawModel = Object.Instantiate(Config.Model, leftHandContainer);
			MeleeWeaponModel rightPawModel = Object.Instantiate(Config.Model, rightHandContainer);
			MeleeWeaponModel topDownModel = Object.Instantiate(Config.TopDownModel, Containers[AIWeaponLogic.CONTAINER_ID]);
			
			// Both paws share the weapon's damage dealer config; the top-down strike uses its own.
			m_rightHandDamageSource = CreateDamageSource(rightPawModel.gameObject, Config.DamageDealerConfig);
			m_leftHandDamageSource = CreateDamageSource(leftPawModel.gameObject, Config.DamageDealerConfig);
			m_topDownDamageSource = CreateDamageSource(topDownModel.gameObject, Config.TopDownDamageDealerConfig);
		}

		/// <summary>
		/// Order matters: owner and dealer are set before Init, and Disable follows so the source
		/// stays inactive until an attack enables it; the handler is read from the owner once,
		/// here.
		/// </summary>
		private ShellHand CreateDamageSource(GameObject model, BaseDamageDealerConfig damageDealerConfig)
		{
			ShellHand damageSource = Config.ShellHandConfig.Create(model) as ShellHand;
			damageSource.Owner = Owner;
			damageSource.DamageDealer = damageDealerConfig.Create(model);
			damageSource.Init();
			damageSource.Disable();
			damageSource.DamageDealer.DamageHandler = Owner.Value.GetDamageHandler();
			return damageSource;
		}

		public override void Destroy() { }

		/// <summary>
		/// All three sources are turned off, so an attack cut off mid-swing does not leave a hit
		/// window active, and the queue is cleared.
		/// </summary>
		public override void Disable()
		{
			m_rightHandDamageSource.Disable();
			m_leftHandDamageSource.Disable();
			m_topDownDamageSource.Disable();
			Clear();
		}

		public override void Enable() => Clear();

		public override bool Update(WeaponInputData inputData)
		{
			if (base.Update(inputData))
			{
				return true;
			}

			if (inputData.IsPrimary)
			{
				EnqueSwipe();
				return true;
			}

			if (inputData.IsSecondary)
			{
				EnqueueTopDownAttack();
				return true;
			}

			return false;
		}

		private void EnqueSwipe()
		{
			// Flags are cleared before the trigger so the queued conditions start from a fresh
			// attack.
			Animator.SetBool(AnimationParams.IS_ATTACK_OVER_HASH, false);
			Animator.SetBool(AnimationParams.MELEE_DAMAGE_HASH, false);
			Animator.SetBool(AnimationParams.MELEE_DAMAGE_STOP_HASH, false);
			Animator.SetTrigger(AnimationParams.PRIMARY_ATTACK_HASH);

			ShellCharacterLogic shellBoss = Owner.Value as ShellCharacterLogic;
			// EnableSwipe and DisableSwipe read this flag again, so it must stay the same through
			// the swipe for the same paw to be enabled and then disabled.
			if (Animator.GetBool(AnimationParams.LEFT_ATTACK_HASH))
			{
				shellBoss.LeftPawAttack();
			}
			else
			{
				shellBoss.RightPawAttack();
			}

			Enqueue(new Operation()
			{
				Condition = ConditionMeleeDamage,
				Finalize = EnableSwipe
			});
			Enqueue(new Operation()
			{
				Condition = ConditionMeleeDamageStop,
				Finalize = DisableSwipe
			});
			// This last step has no finalizer; it only holds the queue until the attack-over
			// condition passes.
			Enqueue(new Operation()
			{
				Condition = ConditionAttackOver,
			});
		}

		private void EnqueueTopDownAttack()
		{
			Animator.SetBool(AnimationParams.IS_ATTACK_OVER_HASH, false);
			Animator.SetBool(AnimationParams.MELEE_DAMAGE_HASH, false);
			Animator.SetBool(AnimationParams.MELEE_DAMAGE_STOP_HASH, false);
			Animator.SetTrigger(AnimationParams.SECONDARY_ATTACK_HASH);

			ShellCharacterLogic shellBoss = Owner.Value as ShellCharacterLogic;
			// The underground flag picks surfacing with a hit over a plain top-down attack; the
			// damage window is the same either way.
			if (Animator.GetBool(GoUnderGround.UNDER_HASH))
			{
				shellBoss.PopupFromGroundAnHit();
			}
			else
			{
				shellBoss.TopDownAttack();
			}

			Enqueue(new Operation()
			{
				Condition = ConditionMeleeDamage,
				Finalize = EnableTopDownAttack
			});
			Enqueue(new Operation()
			{
				Condition = ConditionMeleeDamageStop,
				Finalize = DisableTopDownAttack
			});
			Enqueue(new Operation()
			{
				Condition = ConditionAttackOver,
			});
		}

		private void EnableSwipe()
		{
			// Masks are copied when the hit window opens, so the enabled source uses the current
			// targets.
			if (Animator.GetBool(AnimationParams.LEFT_ATTACK_HASH))
			{
				m_leftHandDamageSource.LayerMask = LayerMask;
				m_leftHandDamageSource.TargetMask = TargetMask;
				m_leftHandDamageSource.Enable();
			}
			else
			{
				m_rightHandDamageSource.LayerMask = LayerMask;
				m_rightHandDamageSource.TargetMask = TargetMask;
				m_rightHandDamageSource.Enable();
			}
		}

		private void DisableSwipe()
		{
			if (Animator.GetBool(AnimationParams.LEFT_ATTACK_HASH))
			{
				m_leftHandDamageSource.Disable();
			}
			else
			{
				m_rightHandDamageSource.Disable();
			}
		}

		private void EnableTopDownAttack()
		{
			m_topDownDamageSource.LayerMask = LayerMask;
			m_topDownDamageSource.TargetMask = TargetMask;
			m_topDownDamageSource.Enable();
		}

		private void DisableTopDownAttack()
		{
			m_topDownDamageSource.Disable();
		}

		/// <summary>
		/// Creates a mine, places it near the owner's spawn point with a random yaw, sends it
		/// toward the given position and enables it with the owner's damage handler.
		/// </summary>
		public void SpawnShellMine(Vector3 position)
		{
			ShellCharacterLogic shellBoss = Owner.Value as ShellCharacterLogic;

			ShellCrystalMine crystalMine = Config.CrystalMineConfig.Create() as ShellCrystalMine;

			// The random point lies within the unit circle and is scaled by 0.25: (0.4, -0.8)
			// becomes (0.1, -0.2), then ToVector3XZ turns it into the 3D offset.
			crystalMine.transform.position =
				shellBoss.MineSpawnPoint.position + (Random.insideUnitCircle * MINE_SPAWN_RADIUS).ToVector3XZ();
			crystalMine.transform.rotation = Quaternion.Euler(0, Random.Range(0f, 360f), 0);

			crystalMine.Destination = position;
			crystalMine.Owner = Owner;
			crystalMine.LayerMask = LayerMask;
			crystalMine.TargetMask = TargetMask;
			// The dealer is attached before Init, and the handler is assigned after Enable, the
			// same pattern CreateDamageSource uses.
			crystalMine.DamageDealer = Config.CrystalMineDamageDealerConfig.Create(crystalMine.gameObject);
			crystalMine.Init();
			crystalMine.Enable();
			crystalMine.DamageDealer.DamageHandler = Owner.Value.GetDamageHandler();
		}
	}
}
