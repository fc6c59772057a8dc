/*
 * Mastery container for non-combat mastery types; Clone goes through the prototype constructor, so
 * the copy holds cloned entries rather than shared ones.
 */
using System;
using Oblelin.Engine.GeneralECS.Common;

namespace Game.Character.Scripts.Mastery
{
    [Serializable]
    public class NonCombatMastery : BaseMastery<NonCombatMasteryType, NonCombatMasteryData>, ICloneable
    {
        public NonCombatMastery()
        {
        }

        public NonCombatMastery(NonCombatMastery prototype) : base(prototype)
        {
        }

        public object Clone()
        {
            return new NonCombatMastery(this);
        }
    }
}
