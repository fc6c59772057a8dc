/*
 * Basic creature melee weapon. Primary and secondary input each trigger their own animation, then
 * queue one overlap hit for when the animator raises MELEE_DAMAGE, followed by a wait on
 * IS_ATTACK_OVER. Init creates the damage source on the instantiated model and fixes its masks and
 * dealer there. The source stays disabled because it deals damage only through DoMeleeDamage.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.Weapons.Melee;
using UnityEngine;

namespace Oblelin.Game.Combat
{
    public class CreatureMeleeWeapon : BaseWeapon<CreatureMeleeWeaponConfig, MeleeWeaponModel>
    {
        private Collider m_targetCollider;
        CreatureMeleeDamageSource m_damageSource;

        public CreatureMeleeWeapon(CreatureMeleeWeaponConfig config) : base(config)
        {

        }

        bool ConditionMeleeDamage() => !Animator.GetBool(AnimationParams.MELEE_DAMAGE_HASH);
        bool ConditionMeleeOver() => !Animator.GetBool(AnimationParams.IS_ATTACK_OVER_HASH);


        public override void Destroy()
        {
            // Destroying the model also removes the damage source component that Init added to it.
            Object.Destroy(Model.gameObject);
        }

        public override void Disable()
        {
            Clear();
        }

        public override void Enable()
        {
            Clear();
        }

        public override void Init()
        {
            var container = Containers[AIWeaponLogic.CONTAINER_ID];
            Model = Object.Instantiate(Config.Model, container);
            GameObject gameObject = Model.gameObject;
            m_damageSource = Config.DamageSourceConfig.Create(gameObject) as CreatureMeleeDamageSource;
            m_damageSource.Owner = Owner;
            m_damageSource.LayerMask = LayerMask;
            m_damageSource.TargetMask = TargetMask;
            m_damageSource.DamageDealer = Config.DamageDealerConfig.Create(gameObject);
            m_damageSource.Init();
            m_damageSource.Disable();
        }

        public override bool Update(WeaponInputData inputData)
        {
            // When the base update returns true, input is not read. Primary input wins over
            // secondary.
            if (base.Update(inputData)) return true;

            if (inputData.IsPrimary)
            {
                EnquePrimary();
                return true;
            }
            if (inputData.IsSecondary)
            {
                EnqueSecondary();
                return true;
            }
            return false;
        }

        private void EnquePrimary()
        {
            // Both flags are lowered before the trigger so the queued conditions start true.
            Animator.SetBool(AnimationParams.IS_ATTACK_OVER_HASH, false);
            Animator.SetBool(AnimationParams.MELEE_DAMAGE_HASH, false);

            Animator.SetTrigger(AnimationParams.PRIMARY_ATTACK_HASH);

            Enqueue(new Operation
            {

                Condition = ConditionMeleeDamage,
                Finalize = FinalizeMeleeDamage
            });

            // This step has no Finalize; it only waits on IS_ATTACK_OVER.
            Enqueue(new Operation
            {
                Condition = ConditionMeleeOver,
            });
        }

        /// <summary>
        /// Identical to EnquePrimary except that it fires the secondary attack trigger.
        /// </summary>
        private void EnqueSecondary()
        {
            Animator.SetBool(AnimationParams.IS_ATTACK_OVER_HASH, false);
            Animator.SetBool(AnimationParams.MELEE_DAMAGE_HASH, false);

            Animator.SetTrigger(AnimationParams.SECONDARY_ATTACK_HASH);

            Enqueue(new Operation
            {

                Condition = ConditionMeleeDamage,
                Finalize = FinalizeMeleeDamage
            });

            Enqueue(new Operation
            {
                Condition = ConditionMeleeOver,
            });
        }

        private void FinalizeMeleeDamage()
        {
            // The handler is refreshed from the owner before each hit, then every collider in the
            // sphere is damaged once.
            m_damageSource.DamageDealer.DamageHandler = Owner.Value.GetDamageHandler();
            m_damageSource.DoMeleeDamage();
        }

        public void SetTarget(Collider targetCollider)
        {
            m_targetCollider = targetCollider;
        }
    }
}
