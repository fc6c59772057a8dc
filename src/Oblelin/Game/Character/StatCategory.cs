/*
 * Six serializable stat categories, numbered 0 to 5 in declaration order.
 */
using System;

namespace Oblelin.Game.Character;

[Serializable]
public enum StatCategory
{
    GeneralStats,
    DamageStats,
    Resists,
    Skills,
    StatusEffects,
    NonCombat
}
