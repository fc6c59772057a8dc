/*
 * Plays the shell creature's effects and sounds and switches off some status effects on demand.
 * Each one-shot effect is taken from a pool keyed by its serialized prefab and played either with
 * the creature's transform or at its current position and rotation. The crystal shake's handle is
 * kept so EndShake can stop and release it. The underground and mine-throw sounds are Wwise events
 * posted on this GameObject.
 */
using UnityEngine;
using UnityEngine.VFX;
using UnityEngine.Serialization;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.Combat.Scripts.Weapons_New;

namespace Oblelin.Game.AI
{
    public class ShellCharacterLogic : CreatureCharacterLogic
    {
        [SerializeField]
        private SelfManagedVfx m_digVFX;
        [SerializeField]
        private SelfManagedVfx m_leftPawHitVFX;
        [SerializeField]
        private SelfManagedVfx m_rightPawHitVFX;
        [SerializeField]
        private SelfManagedVfx m_popupVFX;
        [SerializeField]
        private SelfManagedVfx m_popupAndHitVFX;
        [SerializeField]
        private SelfManagedVfx m_topDownHitVFX;
        [SerializeField]
        [FormerlySerializedAs("m_cystalShakeVFX")]
        private UserManagedVfx m_crystalShakeVFX;
        [SerializeField]
        private VisualEffect m_tailingVFX;
        [SerializeField]
        private Transform m_mineSpawnPoint;

        [SerializeField]
        private AK.Wwise.Event m_throwMineEvent;
        [SerializeField]
        private AK.Wwise.Event m_undegroundEvent;

        BaseVfx m_activeShakeVFX;

        public Transform MineSpawnPoint { get => m_mineSpawnPoint; }

        public void LeftPawAttack()
        {
            // Paw hits receive the transform, while the other one-shots below get a fixed position
            // and rotation taken at the moment of the call.
            var vfx = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_leftPawHitVFX).Pop();
            vfx.Play(transform);
        }

        public void RightPawAttack()
        {
            var vfx = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_rightPawHitVFX).Pop();
            vfx.Play(transform);
        }

        public void TopDownAttack()
        {
            var vfx = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_topDownHitVFX).Pop();
            vfx.Play(transform.position, transform.rotation);
        }

        public void Dig()
        {
            var vfx = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_digVFX).Pop();
            vfx.Play(transform.position, transform.rotation);
        }

        public void PopupFromGround()
        {
            var vfx = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_popupVFX).Pop();
            vfx.Play(transform.position, transform.rotation);
        }

        public void PopupFromGroundAnHit()
        {
            var vfx = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_popupAndHitVFX).Pop();
            vfx.Play(transform.position, transform.rotation);
        }

        public void EnableTailing()
        {
            m_tailingVFX.Play();
            // The underground sound is posted only when tailing starts; DisableTailing stops the
            // effect without posting any sound.
            m_undegroundEvent.Post(gameObject);
        }

        public void DisableTailing()
        {
            m_tailingVFX.Stop();
        }

        public void StartShake()
        {
            var vfx = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_crystalShakeVFX).Pop();

            // A second StartShake before EndShake replaces the stored handle, so EndShake stops
            // only the latest shake.
            m_activeShakeVFX = vfx.Play(transform);
        }

        public void EndShake()
        {
            if (m_activeShakeVFX != null)
            {
                m_activeShakeVFX.Stop();
                m_activeShakeVFX.Release();
                // Cleared so repeated EndShake calls, including the one from OnDeath, do nothing.
                m_activeShakeVFX = null;
            }
        }

        public void PostThrowMineEvent()
        {
            m_throwMineEvent.Post(gameObject);
        }

        protected override void OnDeath()
        {
            base.OnDeath();
            if(IsChampion)
            {
                EndShake();
            }
        }

        public void DisableStatusEffects()
        {
            // Flags are OR-ed in, so other ignored effects stay set; EnableStatusEffects clears
            // these three with AND-NOT, even if they were already ignored before this call.
            Damageable.IgnoredStatusEffects |= StatusEffectType.FEAR;
            Damageable.IgnoredStatusEffects |= StatusEffectType.STUN;
            Damageable.IgnoredStatusEffects |= StatusEffectType.KNOCKBACK;
        }

        public void EnableStatusEffects()
        {
            Damageable.IgnoredStatusEffects &= ~StatusEffectType.FEAR;
            Damageable.IgnoredStatusEffects &= ~StatusEffectType.STUN;
            Damageable.IgnoredStatusEffects &= ~StatusEffectType.KNOCKBACK;
        }
    }
}
