/*
 * Makes physics ignore collisions between the owner's damageable collider and each configured
 * collider, and does nothing when there is no owner. Ignored pairs stay in place after Run because
 * nothing here restores them.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [System.Serializable]
    public class IgnoreOwnerCollisionTriggerAction : BaseTriggerAction
    {
        [SerializeField] private Collider[] m_colliders;
        
        public override bool Run(Trigger trigger)
        {
            if (trigger.Owner.IsNull())
            {
                return false;
            }
            
            var collider = trigger.Owner.Value.Damageable.Collider;
            for (int i = 0; i < m_colliders.Length; i++)
            {
                var otherCollider = m_colliders[i];
                Physics.IgnoreCollision(collider, otherCollider, true);
            }
            return false;
        }
    }
}
