/*
 * Tail-swipe damage source built on the collider-driven base class. It adds a tail visual effect
 * that restarts on demand and stops whenever the source is disabled. On a successful hit it spawns
 * a pooled hit effect at the struck collider's position, moved to the height of the contact.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;
using UnityEngine.VFX;

namespace Oblelin.Game.Combat
{
    public class SwarmerTail : ColliderDamageSource<SwarmerTailConfig>
    {
        [SerializeField]
        private VisualEffect m_tailEffect;

        public override void Init()
        {
            base.Init();
        }

        public void PlayTailVfx()
        {
            // Reinit restarts the effect from its initial state, so each swipe replays it from the
            // beginning.
            m_tailEffect.Reinit();
        }

        public override void Enable() 
        {
            base.Enable();
        }

        public override void Disable() 
        {
            base.Disable();
            // Stops the trail once the base has disabled damage.
            m_tailEffect.Stop();
        }

        public override void Destroy()
        {
        }
        protected override void HandleCollision(Collider collider, Vector3 collisionPoint)
        {
            if (DamageDealer.TryDealTo(collider, this, collisionPoint) == BaseDamageDealer.Result.SUCCESS)
            {
                // Uses the target's X and Z with the contact's Y, so a target at (3,0,5) hit at
                // height 1.2 gives (3,1.2,5).
                var point = collider.transform.position;
                point.y = collisionPoint.y;

                BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.HitVFX).Pop().Play(point);
            }
        }
    }
}
