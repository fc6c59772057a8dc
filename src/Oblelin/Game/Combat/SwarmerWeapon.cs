/*
 * Drives a swarmer creature's three attacks: a bite on primary input, a tail swipe on secondary
 * input and an electric ray on skill input. Each attack resets animator flags, fires a trigger and
 * queues Operations. Each Operation's Condition reads one of those flags, and its Finalize turns
 * damage sources or effects on or off. The ray executor is ticked on every Update, but it may only
 * execute on the tick after ShootRay grants permission.
 */
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.Weapons.Melee;
using UnityEngine;
using UnityEngine.VFX;

namespace Oblelin.Game.Combat
{
    public class SwarmerWeapon : BaseWeapon<SwarmerWeaponConfig, MeleeWeaponModel>
    {
        /// <summary>
        /// Hashed names used as keys into the Containers lookup to find the ray, tentacle-glow and
        /// laser transforms.
        /// </summary>
        public static readonly int ELECTRIC_RAY_CONTAINER = Animator.StringToHash("ElectricRay");
        public static readonly int TENTACLES_GLOW_CONTAINER = Animator.StringToHash("TentaclesGlow");
        public static readonly int LASER_CONTAINER = Animator.StringToHash("Laser");

        /// <summary>
        /// Performs the ray hits; ticked on every Update and gated by IsAllowed.
        /// </summary>
        private IDamageSourceExecutor m_rayExecutor;
        private Collider m_targetCollider;
        private SwarmerTail m_tailDamageSource;
        private SwarmerBite m_biteDamageSource;
        private DamageHandler m_damageHandler;
        private VisualEffect m_glowVfx;
        private VisualEffect m_rayVfx;
        private BaseVfx m_tailVFX;
        /// <summary>
        /// True between EnableTail and DisableTail, while a pooled tail effect is live on the
        /// owner; Destroy uses it to detach and stop that effect.
        /// </summary>
        private bool m_isTailAttack;

        /// <summary>
        /// Set to false when a ray attack is queued and to true when ShootRay runs.
        /// </summary>
        public bool Shot { get; set; }

        public SwarmerWeapon(SwarmerWeaponConfig config) : base(config)
        {
        }

        /// <summary>
        /// Each condition reads one animator flag and is true while that flag is false; the enqueue
        /// methods reset these flags before queuing.
        /// </summary>
        private bool ConditionShoot() => Animator.GetBool(AnimationParams.IS_SHOOT_HASH) == false;
        private bool ConditionMeleeDamage() => Animator.GetBool(AnimationParams.MELEE_DAMAGE_HASH) == false;
        private bool ConditionMeleeDamageStop() => Animator.GetBool(AnimationParams.MELEE_DAMAGE_STOP_HASH) == false;
        private bool ConditionAttackOver() => Animator.GetBool(AnimationParams.IS_ATTACK_OVER_HASH) == false;

        public override void Destroy()
        {
            m_glowVfx.Stop();
            m_rayVfx.Stop();
            if (m_isTailAttack)
            {
                // The live tail effect is unparented before it stops, so it no longer follows the
                // owner.
                m_tailVFX.transform.parent = null;
                m_tailVFX.Stop();
            }
            m_rayExecutor.Destroy();
        }

        public override void Disable()
        {
            Clear();
            m_glowVfx.Stop();
            m_rayVfx.Stop();
        }

        public override void Enable()
        {
            Clear();
            // Clears the tail flag without stopping any effect, so after re-enabling, Destroy
            // treats no tail effect as live.
            m_isTailAttack = false;
        }

        public override void Init()
        {
            // Init must run after Containers and Owner are set. It spawns the bite model under the
            // main container and the tail model under the secondary one, builds one damage source
            // and dealer for each, and leaves both disabled until an attack enables them.
            var container = Containers[AIWeaponLogic.CONTAINER_ID];
            Model = GameObject.Instantiate(Config.Model, container);

            var go = Model.gameObject;

            // Cached so that GetDamageHandler can still return a copy after the owner is gone.
            m_damageHandler = Owner.Value.GetDamageHandler();

            // The as-cast yields null if BiteConfig creates any type other than SwarmerBite.
            m_biteDamageSource = Config.BiteConfig.Create(go) as SwarmerBite;
            m_biteDamageSource.Owner = Owner;
            m_biteDamageSource.DamageDealer = Config.DamageDealerConfig.Create(go);
            m_biteDamageSource.Init();
            m_biteDamageSource.Disable();


            container = Containers[AIWeaponLogic.SECONDARY_CONTAINER_ID];
            go = GameObject.Instantiate(Config.TailModel, container).gameObject;

            m_tailDamageSource = Config.TailConfig.Create(go) as SwarmerTail;
            m_tailDamageSource.Owner = Owner;
            m_tailDamageSource.DamageDealer = Config.TailDamageDealerConfig.Create(go);
            m_tailDamageSource.Init();
            m_tailDamageSource.Disable();

            m_rayVfx = Containers[ELECTRIC_RAY_CONTAINER].GetComponent<VisualEffect>();
            m_glowVfx = Containers[TENTACLES_GLOW_CONTAINER].GetComponent<VisualEffect>();

            m_rayExecutor = Config.ElectricRayConfig.CreateExecutor();
            m_rayExecutor.Owner = Owner;
            // The ray gets a delegate instead of a handler, so each time it calls the delegate it
            // reads the owner's current handler.
            m_rayExecutor.GetDamageHandler = GetDamageHandler;
            m_rayExecutor.DealerConfig = Config.DamageDealerConfig;
            m_rayExecutor.Transform = Containers[AIWeaponLogic.SKILL_CONTAINER_ID];
            // Ray timing comes from IsAllowed and the animation queue; the reload check always
            // answers false.
            m_rayExecutor.CheckReload = () => false;
            m_rayExecutor.Init();

            // Both effects start disabled and are enabled only during an electric ray attack.
            m_rayVfx.enabled = false;
            m_glowVfx.enabled = false;
        }

        /// <summary>
        /// Refreshes the cached handler while the owner exists. Once the owner is gone, it returns
        /// a copy of the last cached handler, so later damage still has one.
        /// </summary>
        private DamageHandler GetDamageHandler()
        {
            if (Owner.IsNull() == false)
            {
                return m_damageHandler = Owner.Value.GetDamageHandler();
            }
            return m_damageHandler.Copy();
        }

        public override bool Update(WeaponInputData inputData)
        {
            m_rayExecutor.Update();
            // A false Execute result resets the executor before the next tick.
            if (m_rayExecutor.Execute() == false) m_rayExecutor.Reset();

            // Because this is cleared after each tick, one ShootRay call lets Execute run with
            // permission only on the next Update.
            m_rayExecutor.IsAllowed = false;

            // While the base reports true, no new input is read this frame.
            if (base.Update(inputData))
            {
                return true;
            }

            // Primary beats secondary and skill when several are set at once, and only one attack
            // is queued per call.
            if (inputData.IsPrimary)
            {
                EnqueBite();
                return true;
            }

            if (inputData.IsSecondary)
            {
                EnqueTailAttack();
                return true;
            }

            if (inputData.IsSkillExecute)
            {
                EnqueElectricRay();
                return true;
            }

            return false;
        }

        private void EnqueTailAttack()
        {
            // Takes a fresh damage handler and the weapon's current masks at the moment the swipe
            // starts.
            m_tailDamageSource.DamageDealer.DamageHandler = Owner.Value.GetDamageHandler();
            m_tailDamageSource.LayerMask = LayerMask;
            m_tailDamageSource.TargetMask = TargetMask;

            // The flags are cleared before the trigger, so the queued conditions start from false
            // for this swipe.
            Animator.SetBool(AnimationParams.IS_ATTACK_OVER_HASH, false);
            Animator.SetBool(AnimationParams.MELEE_DAMAGE_HASH, false);
            Animator.SetBool(AnimationParams.MELEE_DAMAGE_STOP_HASH, false);
            Animator.SetTrigger(AnimationParams.SECONDARY_ATTACK_HASH);

            m_tailDamageSource.PlayTailVfx();

            // Three steps in order: the damage flag enables the tail, the stop flag disables it,
            // and the attack-over flag ends the swipe with no action.
            Enqueue(new Operation
            {
                Condition = ConditionMeleeDamage,
                Finalize = EnableTail,
            });

            Enqueue(new Operation
            {
                Condition = ConditionMeleeDamageStop,
                Finalize = DisableTail,
            });

            Enqueue(new Operation
            {
                Condition = ConditionAttackOver,
            });
        }

        private void EnqueElectricRay()
        {
            Shot = false;

            m_rayExecutor.LayerMask = LayerMask;
            m_rayExecutor.TargetMask = TargetMask;

            Animator.SetTrigger(AnimationParams.SKILL_ATTACK_HASH);
            Animator.SetBool(AnimationParams.IS_SHOOT_HASH, false);
            Animator.SetBool(AnimationParams.IS_ATTACK_OVER_HASH, false);

            // Reinit restarts both effects, so each cast plays from the start.
            m_glowVfx.Reinit();
            m_rayVfx.Reinit();

            m_rayVfx.enabled = true;
            m_glowVfx.enabled = true;

            m_glowVfx.Play();
            m_rayVfx.Play();

            // The shoot flag opens the ray for one executor tick; the attack-over flag then shuts
            // the effects down and disables them.
            Enqueue(new Operation
            {
                Condition = ConditionShoot,
                Finalize = ShootRay,
            });

            Enqueue(new Operation
            {
                Condition = ConditionAttackOver,
                Finalize = FinalizeRayAttack
            });
        }

        private void ShootRay()
        {
            Shot = true;
            m_rayExecutor.IsAllowed = true;
        }

        private void FinalizeRayAttack()
        {
            m_glowVfx.Stop();
            m_rayVfx.Stop();

            m_rayVfx.enabled = false;
            m_glowVfx.enabled = false;
        }

        private void EnqueBite()
        {
            // The bite has no stop step: when the damage flag is reached, EnableBite deals all its
            // damage in one overlap query.
            m_biteDamageSource.DamageDealer.DamageHandler = Owner.Value.GetDamageHandler();
            m_biteDamageSource.LayerMask = LayerMask;
            m_biteDamageSource.TargetMask = TargetMask;

            Animator.SetBool(AnimationParams.IS_ATTACK_OVER_HASH, false);
            Animator.SetBool(AnimationParams.MELEE_DAMAGE_HASH, false);
            Animator.SetTrigger(AnimationParams.PRIMARY_ATTACK_HASH);

            Enqueue(new Operation
            {
                Condition = ConditionMeleeDamage,
                Finalize = EnableBite,
            });

            Enqueue(new Operation
            {
                Condition = ConditionAttackOver,
            });
        }

        private void EnableBite()
        {
            m_biteDamageSource.Enable();
            // Damage is dealt right away by a single sphere query around the bite collider.
            m_biteDamageSource.DoDamage();
        }

        private void DisableBite()
        {
            m_biteDamageSource.Disable();
        }

        private void EnableTail()
        {
            m_tailDamageSource.Enable();
            // The animator's left-attack flag picks which side's tail effect plays, and that
            // effect is attached to the owner's transform.
            if (Animator.GetBool(AnimationParams.LEFT_ATTACK_HASH))
            {
                m_tailVFX = BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.LeftTailVFX).Pop().Play(Owner.Value.transform);
            }
            else
            {
                m_tailVFX = BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.RightTailVFX).Pop().Play(Owner.Value.transform);
            }
            // Marks the pooled effect as live, for Destroy.
            m_isTailAttack = true;
        }

        private void DisableTail()
        {
            m_tailDamageSource.Disable();
            // Only the flag is cleared here; the pooled tail effect is not stopped.
            m_isTailAttack = false;
        }

        public void SetTarget(Collider targetCollider)
        {
            m_targetCollider = targetCollider;
        }
    }
}
