/*
 * Supplies a fixed WeaponState to graph nodes. GetValue returns the serialized field regardless of
 * the processor. GetIntValue gives IEnum callers the same value as an int.
 */
using UnityEngine;
using Game.Combat.Scripts.Weapons_New.Weapons;

namespace Engine.NGraph.Runtime.Generated
{
    public class NGameCombatScriptsWeapons_NewWeaponsWeaponStateConstEnumParam : NConstGeneratedParam<WeaponState>, IEnum
    {
        [SerializeField] private WeaponState m_value;

        public override WeaponState GetValue(NProcessor processor)
        {
            return m_value;
        }

        public int GetIntValue(NProcessor processor)
        {
            return (int)GetValue(processor);
        }
    }
}
