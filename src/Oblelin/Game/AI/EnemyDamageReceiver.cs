/*
 * Also registers under a map keyed to EnemyDamageReceiver, so enemies can be looked up apart from
 * the shared receiver map the base keeps.
 */
using General.DataStructures;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class EnemyDamageReceiver : DamageReceiver
    {
        protected override void OnEnable()
        {
            base.OnEnable();
            Map<Collider, EnemyDamageReceiver>.Add(Collider, this);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Map<Collider, EnemyDamageReceiver>.Remove(Collider);
        }
    }
}
