/*
 * Grenade that lands, freezes upright and splits into two fields. On its first Explode it switches
 * the animator from midair to activated and deals its own blast. It then spawns a debuff field
 * that copies this source and a buff field that uses the config's own layers and target mask, both
 * at the landing point with copied damage handlers. The box is scheduled for destruction after the
 * longer of the two field lifetimes.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Explosive
{
    public class PartyBoxGrenade : BaseGrenade<PartyBoxGrenadeConfig, PartyBoxModel>
    {
        private static readonly int IsMidair = Animator.StringToHash("IsMidair");
        private static readonly int IsActivated = Animator.StringToHash("IsActivated");
        
        private const RigidbodyConstraints ModelConstraints = RigidbodyConstraints.FreezeAll;

        private bool m_isActivated;

        public override void Throw(Vector3 from, Vector3 to)
        {
            base.Throw(from, to);
            
            Model.Animator.SetBool(IsMidair, true);
        }
        
        protected override void Explode()
        {
            // The guard is set first, so later impacts or the fuse cannot spawn a second pair of
            // fields.
            if (m_isActivated) return;
            m_isActivated = true;
            
            transform.rotation = Quaternion.identity;
            Model.Rigidbody.constraints = ModelConstraints;
            
            Model.Animator.SetBool(IsMidair, false);
            Model.Animator.SetBool(IsActivated, true);
            
            // Example: a debuff lifetime of 4 and a buff lifetime of 6 keep the box for 6 seconds,
            // as long as the longer field lasts.
            float maxLifeTime = Mathf.Max(Config.DebuffDamageSourceConfig.LifeTime, Config.BuffFieldDamageSourceConfig.LifeTime);
            
            Object.Destroy(gameObject, maxLifeTime);

            var collisionPoint = transform.position;
            // Unlike the base Explode, Destroy is not called here, so no explosion effect plays;
            // the delayed Object.Destroy above is what removes the box.
            DamageDealer.DealTo(Collider, this, transform.position);

            var debuffSource = Config.DebuffDamageSourceConfig.Create();
            debuffSource.Copy(this);
            debuffSource.transform.position = collisionPoint;
            debuffSource.transform.rotation = Quaternion.identity;
            debuffSource.DamageDealer.DamageHandler = DamageDealer.DamageHandler.Copy();
            debuffSource.Init();
            debuffSource.Enable();

            var damageSource = Config.BuffFieldDamageSourceConfig.Create();
            damageSource.Owner = Owner;
            damageSource.LayerMask = Config.BuffFieldLayers;
            damageSource.TargetMask = Config.BuffFieldTargetMask;
            
            damageSource.transform.position = collisionPoint;
            damageSource.transform.rotation = Quaternion.identity;

            damageSource.DamageDealer.DamageHandler = DamageDealer.DamageHandler.Copy();
            damageSource.Init();
            damageSource.Enable();
        }
    }
}
