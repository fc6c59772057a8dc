/*
 * A thrown ward that lands and turns into a healing zone instead of exploding. Throw sets the
 * animator's midair flag. When Explode fires from the fuse or an impact, the ward freezes upright,
 * switches the animator to activated and spawns a stun field. It then reuses its sphere collider
 * as a heal trigger and switches to the heal masks. FixedUpdate then starts a coroutine that heals
 * every tracked damageable each HealRate seconds, and destroys the ward once HealTime has passed.
 */
using System;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New.VFX;
using General.DataStructures;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Explosive
{
    public class MedicalWardGrenade : BaseGrenade<MedicalWardGrenadeConfig, MedicalWardModel>
    {
        private static readonly int IsMidair = Animator.StringToHash("IsMidair");
        private static readonly int IsActivated = Animator.StringToHash("IsActivated");

        /// <summary>
        /// FreezeAll stops both movement and rotation, so the ward stays where and how it landed.
        /// </summary>
        private const RigidbodyConstraints ModelConstraints = RigidbodyConstraints.FreezeAll;

        /// <summary>
        /// True from landing until HealTime has elapsed. It stops Explode from running twice and
        /// gates collision tracking and the healing timer.
        /// </summary>
        private bool m_isActivated;
        private bool m_isHealing;

        private float m_healingTimer;

        /// <summary>
        /// Damageables currently inside the heal radius: added on contact after activation and
        /// removed on trigger exit. A set means repeated contacts still heal a target only once per
        /// pulse.
        /// </summary>
        private HashSet<BaseDamageable> m_damageables = new HashSet<BaseDamageable>();

        public override void Throw(Vector3 from, Vector3 to)
        {
            base.Throw(from, to);

            Model.Animator.SetBool(IsMidair, true);
        }

        protected override void Explode()
        {
            if (m_isActivated) return;

            transform.rotation = Quaternion.identity;
            Model.Rigidbody.constraints = ModelConstraints;

            Model.Animator.SetBool(IsMidair, false);
            Model.Animator.SetBool(IsActivated, true);

            // Spawned before LayerMask and TargetMask are replaced below, so the stun field uses
            // the masks the ward was thrown with, and the heal masks apply only to the ward
            // itself.
            CreateStunField();

            // The same collider becomes the heal trigger, centred on the ward and sized by
            // HealRadius.
            Model.HealingCollider.enabled = true;
            Model.HealingCollider.isTrigger = true;

            Model.HealingCollider.center = Vector3.zero;
            Model.HealingCollider.radius = Config.HealRadius;

            LayerMask = Config.HealLayers;
            TargetMask = Config.HealTargetMask;

            m_isActivated = true;
        }

        private void CreateStunField()
        {
            var damageSource = Config.DamageSourceConfig.Create();
            damageSource.Owner = Owner;
            damageSource.LayerMask = LayerMask;
            damageSource.TargetMask = TargetMask;

            damageSource.transform.position = transform.position;
            damageSource.transform.rotation = Quaternion.identity;

            damageSource.DamageDealer.DamageHandler = DamageDealer.DamageHandler.Copy();

            damageSource.Copy(this);
            damageSource.Init();
            damageSource.Enable();
        }

        /// <summary>
        /// The base handler may call Explode on the first impact, which activates the ward. In that
        /// case the collider that caused the impact is already checked for a damageable here.
        /// </summary>
        protected override void HandleCollision(Collider collider, Vector3 collisionPoint)
        {
            base.HandleCollision(collider, collisionPoint);

            if (!m_isActivated) return;

            if (!Map<Collider, BaseDamageable>.TryGetValue(collider, out BaseDamageable damageable)) return;

            m_damageables.Add(damageable);
        }

        /// <summary>
        /// Leaving the heal trigger drops the target from the set, so later pulses skip it.
        /// </summary>
        private void OnTriggerExit(Collider other)
        {
            if (Map<Collider, BaseDamageable>.TryGetValue(other, out var damageable))
            {
                if (m_damageables.Contains(damageable))
                {
                    m_damageables.Remove(damageable);
                    return;
                }
            }
        }

        /// <summary>
        /// Waits one fixed step, then heals the whole set every HealRate seconds until FixedUpdate
        /// clears m_isHealing. Example: HealTime 5 and HealRate 1 give roughly five pulses.
        /// </summary>
        private IEnumerator Heal()
        {
            yield return new WaitForFixedUpdate();
            while (m_isHealing)
            {
                foreach (var damageable in m_damageables)
                {
                    Heal(damageable);
                }

                yield return new WaitForSeconds(Config.HealRate);
            }
        }

        private void Heal(BaseDamageable damageable)
        {
            if (damageable == null) return;

            // The heal amount is the target's max health times the factor produced by running the
            // copied handler's default damage through HealAttributeFormula. Example: a factor of
            // 0.1 on 200 max health heals 20.
            float maxHealth = damageable.HealthLogic.MaxValue;
            DamageHandler damageHandler = DamageDealer.DamageHandler.Copy();

            float value = maxHealth * damageHandler.ApplyDamageDefault().ApplyAttributeFormula(Config.HealAttributeFormula).CalculateAttributeFormula();

            // The temporary handler copy goes back through the pool once the value is computed.
            DamageHandlerPool.DestroyPush(damageHandler);
            damageable.Heal(value);
            PlayHealVfx(damageable.transform);
        }

        private void PlayHealVfx(Transform parent)
        {
            // Without a heal VFX no heal sound is posted either, because the event is posted only
            // after the effect plays.
            if (Config.HealVfx.IsNull) return;

            var effect = BaseVfxPool.Get(Config.HealVfx).Pop();
            effect.Play(parent);
            Config.HealEvent.Post(Owner.Value.gameObject);
        }

        /// <summary>
        /// Times HealTime in fixed steps from the first activated update. Once it elapses, clearing
        /// m_isHealing ends the coroutine loop, and Destroy removes the ward and plays its
        /// explosion effect.
        /// </summary>
        private void FixedUpdate()
        {
            if (!m_isActivated) return;

            if (!m_isHealing)
            {
                m_isHealing = true;
                StartCoroutine(Heal());
                m_healingTimer = 0;
            }

            m_healingTimer += Time.fixedDeltaTime;

            if (m_healingTimer >= Config.HealTime)
            {
                m_isHealing = false;
                m_isActivated = false;
                Destroy();
            }
        }
    }
}
