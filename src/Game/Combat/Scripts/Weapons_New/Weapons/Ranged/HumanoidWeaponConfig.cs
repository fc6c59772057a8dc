/*
 * Abstract weapon config that adds a weapon type and an animation type, both defaulting to pistol,
 * plus a serialized model reference of type T.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Weapons.Ranged {
    public abstract class HumanoidWeaponConfig<T> : BaseWeaponConfig where T : BaseWeaponModel {
        [SerializeField] protected WeaponType m_weaponType = WeaponType.PISTOL;
        [SerializeField] protected WeaponAnimationType m_weaponAnimationType = WeaponAnimationType.PISTOL;
        [SerializeField] private T m_model;

        public WeaponType WeaponType => m_weaponType;
        public WeaponAnimationType WeaponAnimationType => m_weaponAnimationType;

        public T Model => m_model;
    }
}
