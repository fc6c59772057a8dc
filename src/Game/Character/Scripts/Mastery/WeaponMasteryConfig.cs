/*
 * Creatable asset that holds one serialized weapon mastery set, editable in the inspector and read
 * through WeaponMastery.
 */
using Oblelin.Engine.GeneralECS.Common;
using UnityEngine;

namespace Game.Character.Scripts.Mastery
{
    [CreateAssetMenu(fileName = "WeaponMasteryConfig", menuName = "Characters/Mastery/WeaponMasteryConfig",
        order = 0)]
    public class WeaponMasteryConfig : ScriptableObject
    {
        [SerializeField] private WeaponMastery m_weaponMastery;

        public WeaponMastery WeaponMastery => m_weaponMastery;
    }
}
