/*
 * Base ScriptableObject for status effect assets: holds the serialized duration that created
 * effects copy, and leaves group, type and the Create factory to subclasses.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects.Base
{
    public abstract class BaseStatusEffectConfig : ScriptableObject
    {
        [SerializeField] 
        private float m_duration;

        public abstract StatusEffectGroupType GroupType { get; }

        public abstract StatusEffectType StatusEffectType { get; }

        public float Duration => m_duration;

        public abstract BaseStatusEffect Create();
    }
}
