/*
 * Queries status effects by StatusEffectType: all set flags, a single flag, any of a set, or
 * fetching the matching effect.
 */
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects
{
    public interface IStatusEffectTypeProvider
    {
        StatusEffectType GetFlags();
        bool HasFlag(StatusEffectType type);
        bool HasAny(StatusEffectType types);
        bool TryGet(StatusEffectType type, out IStatusEffect statusEffect);
    }

}
