/*
 * Damage event data that also carries the damage affect that changed the hit, built from existing
 * base event arguments.
 */
using Oblelin.Game.AI;

namespace Game.AI.Scripts
{
    public class AffectedDamageEventArgs : BaseDamageEventArgs
    {
        public AffectedDamageEventArgs(BaseDamageEventArgs baseArgs, BaseDamageAffect damageAffect) : base(baseArgs)
        {
            DamageAffect = damageAffect;
        }

        public BaseDamageAffect DamageAffect { get; set; }
    }    
}
