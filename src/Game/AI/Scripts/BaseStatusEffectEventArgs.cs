/*
 * Plain data for a status-effect event: the affected target, the effect instance, and the effect's
 * type and group type.
 */
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;

namespace Game.AI.Scripts
{
    public class BaseStatusEffectEventArgs
    {
        public BaseDamageable BaseDamageable;
        public IStatusEffect StatusEffect;
        public StatusEffectType StatusEffectType;
        public StatusEffectGroupType StatusEffectGroupType;
    }
}
