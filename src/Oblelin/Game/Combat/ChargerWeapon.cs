/*
 * Drives a charging creature's attacks as queued steps paced by animator flags. Primary input
 * starts a charge (prepare, run, end jump, finish), secondary input starts a melee swing, and
 * EnqueueMudShake starts a timed area attack. One horn damage source serves both charge and melee,
 * so each sequence sets that source's dealer and masks before it starts. Champion owners also
 * provide a mud-shake source and a charge-end area source, which are configured here. The Finalize
 * callbacks toggle smoke and swing effects and turn damage sources on and off as the animation
 * reports progress.
 */
using Oblelin.Game.AI;
using Game.Combat.Scripts;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.Weapons.Melee;
using UnityEngine;
using UnityEngine.VFX;

namespace Oblelin.Game.Combat
{
    public class ChargerWeapon : BaseWeapon<ChargerWeaponConfig, MeleeWeaponModel>
    {
        VisualEffect m_startSmokeVFX;
        VisualEffect m_runSmokeVFX;
        VisualEffect m_endSmokeVFX;
        VisualEffect m_rightMeleeVFX;
        VisualEffect m_leftMeleeVFX;

        /// <summary>
        /// Both dealers are created once in Init and swapped onto m_damageSource as the current
        /// attack requires.
        /// </summary>
        BaseDamageDealer m_chargeDamageDealer;
        BaseDamageDealer m_meleeDamageDealer;

        ChargerCharacterLogic m_charger;

        ChargerHorn m_damageSource;
        /// <summary>
        /// These are assigned only for champion owners. Disable and EnableJumpVFX check IsChampion
        /// before they use them.
        /// </summary>
        MudShakeDamageSource m_mudShakeDamageSource;
        CreatureMeleeDamageSource m_chargeAOEDamageSource;

        private static readonly int MUD_SHAKE_HASH = Animator.StringToHash("MUD_SHAKE");

        /// <summary>
        /// EnqueueMudShake sets the duration and EnableShakeDamageSource sets the start time.
        /// ShakeOver compares elapsed Time.time against the duration.
        /// </summary>
        float m_shakeDuration;
        float m_shakeStartTime;

        /// <summary>
        /// Set to false when a charge is queued and to true when the run phase starts. It is not
        /// reset when the run ends, only when the next charge is queued.
        /// </summary>
        public bool IsCharging
        {
            get; private set;
        }

        public bool RotateMelee => Animator.GetBool(AnimationParams.ROTATE_MELEE_HASH);

        /// <summary>
        /// The enqueue methods set each flag the queued conditions read, so each condition starts
        /// true. A condition turns false when the animation changes its flag.
        /// ConditionIsChargeComplete and ConditionAttackOver read the same flag.
        /// </summary>
        bool ConditionPrepareOver() => Animator.GetBool(AnimationParams.IS_CHARGE_PREPARE_HASH);
        bool ConditionIsChargeRunOver() => !Animator.GetBool(AnimationParams.IS_CHARGE_OVER_HASH);
        bool ConditionIsEndJumpOver() => !Animator.GetBool(AnimationParams.IS_CHARGE_END_HASH);
        bool ConditionIsChargeComplete() => !Animator.GetBool(AnimationParams.IS_ATTACK_OVER_HASH);
        bool ConditionMeleeDamage() => !Animator.GetBool(AnimationParams.MELEE_DAMAGE_HASH);
        bool ConditionMeleeDamageStop() => !Animator.GetBool(AnimationParams.MELEE_DAMAGE_STOP_HASH);
        bool ConditionMeleeOver() => Animator.GetBool(AnimationParams.MELEE_DAMAGE_HASH);
        bool ConditionAttackOver() => !Animator.GetBool(AnimationParams.IS_ATTACK_OVER_HASH);

        public ChargerWeapon(ChargerWeaponConfig config) : base(config)
        {
        }

        /// <summary>
        /// True when the horn damaged something by collision since its last Enable, which
        /// StartChargeRun or StartMelee performs. Hits from DoMeleeDamage in UpdateChargeEnd do not
        /// count.
        /// </summary>
        public bool ChargeSuccess => m_damageSource.HitTarget;

        public override void Init()
        {
            // The model is instantiated under the AI weapon container. The horn and both dealers
            // are created on that model's GameObject.
            var container = Containers[AIWeaponLogic.CONTAINER_ID];
            Model = Object.Instantiate(Config.Model, container);
            GameObject gameObject = Model.gameObject;
            m_charger = Owner.Value as ChargerCharacterLogic;
            m_damageSource = Config.HornConfig.Create(gameObject) as ChargerHorn;
            m_damageSource.Owner = Owner;
            m_chargeDamageDealer = Config.DamageDealerConfig.Create(gameObject);
            m_meleeDamageDealer = Config.MeleeDamageDealer.Create(gameObject);

            m_damageSource.Init();
            // The horn starts disabled. Only StartChargeRun and StartMelee enable it.
            m_damageSource.Disable();

            // The champion sources already exist on the owner, so they are configured in place:
            // config, owner, and a new dealer on each source's own GameObject, then Init, then
            // disabled.
            if (m_charger.IsChampion)
            {
                m_mudShakeDamageSource = m_charger.MudShakeDamageSource;
                m_mudShakeDamageSource.Config = Config.MudShakeDamageSourceConfig;
                m_mudShakeDamageSource.Owner = Owner;
                m_mudShakeDamageSource.DamageDealer = Config.MudShakeDealerConfig.Create(m_mudShakeDamageSource.gameObject);
                m_mudShakeDamageSource.Init();
                m_mudShakeDamageSource.Disable();

                m_chargeAOEDamageSource = m_charger.ChargeAOEDamageSource;
                m_chargeAOEDamageSource.Config = Config.ChargeAOEDamageSourceConfig;
                m_chargeAOEDamageSource.Owner = Owner;
                m_chargeAOEDamageSource.DamageDealer = Config.ChargeAOEDealerConfig.Create(m_chargeAOEDamageSource.gameObject);
                m_chargeAOEDamageSource.Init();
                m_chargeAOEDamageSource.Disable();
            }

            // The smoke and swing effects belong to the owner; this weapon only plays, stops and
            // toggles them.
            m_runSmokeVFX = m_charger.RunSmokeVFX;
            m_startSmokeVFX = m_charger.StartSmokeVFX;
            m_endSmokeVFX = m_charger.EndSmokeVFX;
            m_rightMeleeVFX = m_charger.RightMeleeVFX;
            m_leftMeleeVFX = m_charger.LeftMeleeVFX;
        }

        public override void Enable()
        {
            Clear();
        }

        public override void Destroy()
        {
        }
        /// <summary>
        /// Besides Clear, this stops the run smoke, drops the charge-run flag, and disables the
        /// horn and, for champions, the mud-shake source. Other effects and the AOE source are left
        /// untouched.
        /// </summary>
        public override void Disable()
        {
            Clear();
            m_runSmokeVFX.Stop();
            Animator.SetBool(AnimationParams.IS_CHARGE_RUN_HASH, false);
            m_damageSource.Disable();
            // The mud-shake flag is lowered so that a later ShakeStart condition waits for a fresh
            // raise.
            if (Animator.GetBool(MUD_SHAKE_HASH))
            {
                Animator.SetBool(MUD_SHAKE_HASH, false);
            }
            if (m_charger.IsChampion)
            {
                m_mudShakeDamageSource.Disable();
            }
        }

        public override bool Update(WeaponInputData inputData)
        {
            // When the base update returns true, input is not read this frame. Primary input takes
            // precedence over secondary.
            if (base.Update(inputData)) return true;

            if (inputData.IsPrimary)
            {
                EnqueueCharge();
                return true;
            }

            if (inputData.IsSecondary)
            {
                EnqueMelee();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Points the horn at the melee dealer and the weapon's masks, and primes the flags so the
        /// queued conditions start true. It then triggers the secondary attack and queues three
        /// steps: enable the horn and swing effect when MELEE_DAMAGE is raised, disable them when
        /// MELEE_DAMAGE_STOP is raised, then wait on IS_ATTACK_OVER.
        /// </summary>
        private void EnqueMelee()
        {
            m_damageSource.DamageDealer = m_meleeDamageDealer;
            // The handler is taken from the owner each time because the same dealer object is
            // reused across attacks.
            m_damageSource.DamageDealer.DamageHandler = Owner.Value.GetDamageHandler();
            m_damageSource.LayerMask = LayerMask;
            m_damageSource.TargetMask = TargetMask;

            Animator.SetBool(AnimationParams.ROTATE_MELEE_HASH, true);
            Animator.SetBool(AnimationParams.IS_ATTACK_OVER_HASH, false);
            Animator.SetBool(AnimationParams.MELEE_DAMAGE_HASH, false);
            Animator.SetBool(AnimationParams.MELEE_DAMAGE_STOP_HASH, false);

            Animator.SetTrigger(AnimationParams.SECONDARY_ATTACK_HASH);

            Enqueue(new Operation
            {
                Condition = ConditionMeleeDamage,
                Finalize = StartMelee
            });

            Enqueue(new Operation
            {
                Condition = ConditionMeleeDamageStop,
                Finalize = StopMelee
            });
            Enqueue(new Operation
            {
                Condition = ConditionAttackOver
            });
        }
        private void StartMelee()
        {
            // LEFT_ATTACK picks which side's swing effect plays. StopMelee reads the same flag to
            // choose which effect to stop.
            if (Animator.GetBool(AnimationParams.LEFT_ATTACK_HASH))
            {
                m_leftMeleeVFX.gameObject.SetActive(true);
                m_leftMeleeVFX.Play();
            }
            else
            {
                m_rightMeleeVFX.gameObject.SetActive(true);
                m_rightMeleeVFX.Play();
            }
            m_damageSource.Enable();
        }
        private void StopMelee()
        {
            if (Animator.GetBool(AnimationParams.LEFT_ATTACK_HASH))
            {
                m_leftMeleeVFX.Stop();
                m_leftMeleeVFX.gameObject.SetActive(false);
            }
            else
            {
                m_rightMeleeVFX.Stop();
                m_rightMeleeVFX.gameObject.SetActive(false);
            }
            m_damageSource.Disable();
        }
        /// <summary>
        /// Sets the horn's dealer and masks for the charge, primes the flags, and starts the smoke.
        /// It then queues four phases: prepare ends (run starts, horn enabled), run ends (horn
        /// disabled), end jump ends (landing effects), and the attack finishes (end smoke stopped).
        /// </summary>
        private void EnqueueCharge()
        {
            IsCharging = false;
            m_damageSource.DamageDealer = m_chargeDamageDealer;
            m_damageSource.DamageDealer.DamageHandler = Owner.Value.GetDamageHandler();
            m_damageSource.LayerMask = LayerMask;
            m_damageSource.TargetMask = TargetMask;

            // IS_CHARGE_PREPARE is set to true and the other flags to false, so all four queued
            // conditions start true.
            Animator.SetBool(AnimationParams.IS_CHARGE_RUN_HASH, true);
            Animator.SetBool(AnimationParams.MELEE_DAMAGE_HASH, false);
            Animator.SetBool(AnimationParams.IS_CHARGE_OVER_HASH, false);
            Animator.SetBool(AnimationParams.IS_CHARGE_END_HASH, false);
            Animator.SetBool(AnimationParams.MELEE_DAMAGE_STOP_HASH, false);
            Animator.SetBool(AnimationParams.IS_ATTACK_OVER_HASH, false);
            Animator.SetBool(AnimationParams.IS_CHARGE_PREPARE_HASH, true);

            Animator.SetTrigger(AnimationParams.PRIMARY_ATTACK_HASH);
            // Start smoke and run smoke both begin here. Start smoke stops when the run begins,
            // and run smoke stops at the end jump.
            m_startSmokeVFX.gameObject.SetActive(true);
            m_startSmokeVFX.Play();
            m_runSmokeVFX.gameObject.SetActive(true);
            m_runSmokeVFX.Play();

            Enqueue(new Operation
            {
                Condition = ConditionPrepareOver,
                Finalize = StartChargeRun
            });

            Enqueue(new Operation
            {
                Condition = ConditionIsChargeRunOver,
                Finalize = StartEndJump
            });

            // During the end jump, UpdateChargeEnd runs on each update, so the animator can
            // request an extra melee hit by raising MELEE_DAMAGE.
            Enqueue(new Operation
            {
                Update = UpdateChargeEnd,
                Condition = ConditionIsEndJumpOver,
                Finalize = EnableJumpVFX
            });

            Enqueue(new Operation
            {
                Condition = ConditionIsChargeComplete,
                Finalize = CleanupCharge
            });
        }
        /// <summary>
        /// Borrows the melee dealer for one overlap hit, then restores the charge dealer. It lowers
        /// MELEE_DAMAGE so each raise of the flag yields one hit.
        /// </summary>
        private void UpdateChargeEnd()
        {
            if (Animator.GetBool(AnimationParams.MELEE_DAMAGE_HASH))
            {
                m_damageSource.DamageDealer = m_meleeDamageDealer;
                m_damageSource.DamageDealer.DamageHandler = Owner.Value.GetDamageHandler();
                m_damageSource.DoMeleeDamage();
                m_damageSource.DamageDealer = m_chargeDamageDealer;
                Animator.SetBool(AnimationParams.MELEE_DAMAGE_HASH, false);
            }
        }
        private void StartChargeRun()
        {
            m_startSmokeVFX.Stop();
            m_startSmokeVFX.gameObject.SetActive(false);
            IsCharging = true;
            // Enabling the horn empties its hit set, so ChargeSuccess reflects only this run.
            m_damageSource.Enable();
        }
        private void StartEndJump()
        {
            m_runSmokeVFX.Stop();
            m_runSmokeVFX.gameObject.SetActive(false);
            // Disabling the horn ends collision damage but keeps its hit set, so ChargeSuccess
            // still reports this charge's result afterward.
            m_damageSource.Disable();
        }
        /// <summary>
        /// For champions, this also deals the charge-end area hit with the weapon's masks and
        /// spawns its effect, then plays the end smoke.
        /// </summary>
        private void EnableJumpVFX()
        {
            if (m_charger.IsChampion)
            {
                m_chargeAOEDamageSource.LayerMask = LayerMask;
                m_chargeAOEDamageSource.TargetMask = TargetMask;
                m_chargeAOEDamageSource.DamageDealer.DamageHandler = Owner.Value.GetDamageHandler();
                m_chargeAOEDamageSource.DoMeleeDamage();
                m_charger.SpawnChargeAOEVFX();
            }
            m_endSmokeVFX.gameObject.SetActive(true);
            m_endSmokeVFX.Play();
        }

        private void CleanupCharge()
        {
            m_endSmokeVFX.Stop();
            m_endSmokeVFX.gameObject.SetActive(false);
        }

        /// <summary>
        /// Stays true until the animation raises MUD_SHAKE.
        /// </summary>
        private bool ShakeStart() => !Animator.GetBool(MUD_SHAKE_HASH);

        /// <summary>
        /// True while fewer than m_shakeDuration seconds have passed since the source was enabled;
        /// for example, a duration of 3 that starts at time 10 holds until time 13.
        /// </summary>
        private bool ShakeOver() => Time.time - m_shakeStartTime < m_shakeDuration;

        private void EnableShakeDamageSource()
        {
            m_shakeStartTime = Time.time;
            m_mudShakeDamageSource.DamageDealer.DamageHandler = Owner.Value.GetDamageHandler();
            m_mudShakeDamageSource.Enable();
        }

        private void FinalizeShake()
        {
            // The flag is lowered so the next mud shake's ShakeStart waits again.
            Animator.SetBool(MUD_SHAKE_HASH, false);
            m_mudShakeDamageSource.Disable();
        }

        /// <summary>
        /// Uses m_mudShakeDamageSource without an IsChampion check, so this method requires a
        /// champion owner.
        /// </summary>
        public void EnqueueMudShake(float shakeDuration)
        {
            // Only the duration is set here. The start time is recorded when the source is
            // enabled, so the timer counts from the raise of MUD_SHAKE, not from the trigger.
            m_shakeDuration = shakeDuration;
            m_mudShakeDamageSource.LayerMask = LayerMask;
            m_mudShakeDamageSource.TargetMask = TargetMask;

            Animator.SetBool(MUD_SHAKE_HASH, false);
            Animator.SetBool(AnimationParams.IS_ATTACK_OVER_HASH, false);

            Animator.SetTrigger(AnimationParams.SKILL_ATTACK_HASH);

            Enqueue(new Operation
            {
                Condition = ShakeStart,
                Finalize = EnableShakeDamageSource
            });

            Enqueue(new Operation
            {
                Condition = ShakeOver,
                Finalize = FinalizeShake
            });

            Enqueue(new Operation
            {
                Condition = ConditionAttackOver
            });
        }
    }
}
