/*
 * Supplies a fixed ShooterAction to graph nodes. GetValue returns the serialized field regardless
 * of the processor. GetIntValue gives IEnum callers the same value as an int.
 */
using UnityEngine;
using Game.Combat.Scripts.Weapons_New.Weapons.Shooter;

namespace Engine.NGraph.Runtime.Generated
{
    public class NGameCombatScriptsWeapons_NewWeaponsShooterShooterActionConstEnumParam : NConstGeneratedParam<ShooterAction>, IEnum
    {
        [SerializeField] private ShooterAction m_value;

        public override ShooterAction GetValue(NProcessor processor)
        {
            return m_value;
        }

        public int GetIntValue(NProcessor processor)
        {
            return (int)GetValue(processor);
        }
    }
}
