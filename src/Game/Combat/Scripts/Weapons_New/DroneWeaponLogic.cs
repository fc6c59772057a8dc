/*
 * Weapon logic for a drone. Unity's OnEnable and OnDisable call Enable and Disable, and input goes
 * straight to the active weapon. SwitchWeapon swaps the config in the current active slot instead
 * of moving to another index.
 */
using Game.Combat.Scripts.Equipment.Base;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New
{
    public class DroneWeaponLogic : BaseWeaponLogic
    {
        public static readonly int DRONE_CONTAINER_ID = Animator.StringToHash(DRONE_CONTAINER_NAME);
        
        private const string DRONE_CONTAINER_NAME = "WEAPON_CONTAINER";

        private void OnEnable() => Enable();

        private void OnDisable() => Disable();

        public override void Disable()
        {
            ActiveWeapon?.Disable();
            Enabled = false;
        }

        public override void Enable() => Enable(ActiveWeaponIndex);

        public override void Enable(int index)
        {
            Enabled = true;

            // Enabled becomes true even when no weapon is stored at index, and the active weapon
            // then stays as it was.
            if (Weapons.TryGetValue(index, out var weapon))
            {
                SetActiveWeapon(index, weapon);
            }
        }

        public override bool InputUpdate(WeaponInputData inputData)
        {
            if (Disabled)
            {
                return false;
            }

            return ActiveWeapon.Update(inputData);
        }

        public void SwitchWeapon(BaseWeaponConfig weapon)
        {
            // This check runs before the null case, so a null config returns here when the active
            // weapon's BaseConfig is already null.
            if (weapon == ActiveWeapon.BaseConfig)
            {
                return;
            }

            if (weapon == null)
            {
                SetActiveWeapon(ActiveWeaponIndex, NoWeapon);
                return;
            }

            // The current slot is replaced if it is filled and added if it is not. The weapon now
            // stored there is then made active.
            if (TryGetWeapon(ActiveWeaponIndex, out _))
            {
                Replace(ActiveWeaponIndex, weapon);
            }
            else
            {
                Add(ActiveWeaponIndex, weapon);
            }

            SetActiveWeapon(ActiveWeaponIndex, Weapons[ActiveWeaponIndex]);
        }
    }
}
