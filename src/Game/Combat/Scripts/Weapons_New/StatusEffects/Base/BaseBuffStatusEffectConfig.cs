/*
 * Lets each buff config asset choose its group in a serialized field, while debuff configs fix
 * theirs to DEBUFF.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects.Base
{
    public abstract class BaseBuffStatusEffectConfig : BaseStatusEffectConfig
    {
        [SerializeField] 
        private StatusEffectGroupType m_groupType;

        public override StatusEffectGroupType GroupType => m_groupType;
    }
}
