/*
 * Supplies a fixed TriggerActionType to graph nodes. GetValue returns the serialized field
 * regardless of the processor. GetIntValue gives IEnum callers the same value as an int.
 */
using UnityEngine;
using Game.Combat.Scripts.Weapons_New.StatusEffects;

namespace Engine.NGraph.Runtime.Generated
{
    public class NGameCombatScriptsWeapons_NewStatusEffectsTriggerActionTypeConstEnumParam : NConstGeneratedParam<TriggerActionType>, IEnum
    {
        [SerializeField] private TriggerActionType m_value;

        public override TriggerActionType GetValue(NProcessor processor)
        {
            return m_value;
        }

        public int GetIntValue(NProcessor processor)
        {
            return (int)GetValue(processor);
        }
    }
}
