/*
 * UI snapshot of one status effect: the effect object, its type flags, and whether it is a buff or
 * a debuff.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;

namespace Oblelin.Game.UI
{
    public struct StatusEffectInfo
    {
        public IStatusEffect StatusEffect;
        public StatusEffectType Type;
        public StatusEffectGroupType GroupType;
    }
}
