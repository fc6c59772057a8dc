/*
 * Damage asset that subtracts a fixed amount through the damageable and then announces it on the
 * deal-damage channel with a zero hit point, ignoring stats and owner.
 */
using Oblelin.Engine.Events;
using Game.AI.Scripts;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [CreateAssetMenu(fileName = nameof(DebugInstantDamage), menuName = "Damage/" + nameof(DebugInstantDamage))]
    public class DebugInstantDamage : Damage
    {
        [SerializeField] private float m_damage;

        public override void Apply(DamageReceiver receiver, IDamageable damageable, DamageStats stats, BaseCharacterLogic owner)
        {
            damageable.Damage(m_damage);

            // The as cast leaves Damageable null in the event when the target is not a
            // BaseDamageable.
            EventBus.Dispatch(DamageEvent.DEAL_DAMAGE_EVENT, new BaseDamageEventArgs()
            {
                Damageable = damageable as BaseDamageable,
                Damage = m_damage,
                HitPoint = Vector3.zero,
            });
        }
    }
}
