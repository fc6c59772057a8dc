/*
 * Supplies a fixed WeaponAction to graph nodes. GetValue returns the serialized field regardless
 * of the processor. GetIntValue gives IEnum callers the same value as an int.
 */
using UnityEngine;
using Game.Combat.Scripts.Weapons_New.Weapons.Ranged;

namespace Engine.NGraph.Runtime.Generated
{
    public class NGameCombatScriptsWeapons_NewWeaponsRangedWeaponActionConstEnumParam : NConstGeneratedParam<WeaponAction>, IEnum
    {
        [SerializeField] private WeaponAction m_value;

        public override WeaponAction GetValue(NProcessor processor)
        {
            return m_value;
        }

        public int GetIntValue(NProcessor processor)
        {
            return (int)GetValue(processor);
        }
    }
}
