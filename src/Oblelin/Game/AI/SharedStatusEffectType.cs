/*
 * Wraps StatusEffectType in a behaviour-tree shared variable so that status effect types can be
 * passed between tasks.
 */
using System;
using BehaviorDesigner.Runtime;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;

namespace Oblelin.Game.AI
{
    [Serializable]
    public class SharedStatusEffectType : SharedVariable<StatusEffectType>
    {
        /// <summary>
        /// The implicit conversion lets a plain enum value be assigned where the shared variable is
        /// expected, creating a new wrapper each time.
        /// </summary>
        public static implicit operator SharedStatusEffectType(StatusEffectType value) 
            => new SharedStatusEffectType { mValue = value };
    }
}
