/*
 * Weapon logic for a humanoid that routes weapon changes through WeaponSwitch instead of setting
 * them directly. Awake registers this logic with WeaponSwitch and subscribes SetActiveWeapon to
 * its OnSwitched event, and OnDestroy removes that handler. Enable, Disable and switch input all
 * go through WeaponSwitch.Switch. InputUpdate offers each frame's input first to WeaponSwitch,
 * then to the active weapon, then to a switch request. It always ticks the background update of
 * every stored weapon.
 */
using Game.Combat.Scripts.Equipment.Base;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New
{
    public class HumanoidWeaponLogic : BaseWeaponLogic
    {
        public static readonly int DRONE_CONTAINER_ID = Animator.StringToHash(DRONE_CONTAINER_NAME);
        public static readonly int R_HAND_PISTOL_CONTAINER_ID = Animator.StringToHash(R_HAND_PISTOL_CONTAINER_NAME);
        public static readonly int R_HAND_RIFLE_CONTAINER_ID = Animator.StringToHash(R_HAND_RIFLE_CONTAINER_NAME);
        public static readonly int R_HAND_HEAVY_CONTAINER_ID = Animator.StringToHash(R_HAND_HEAVY_CONTAINER_NAME);
        public static readonly int R_HAND_LAUNCHER_CONTAINER_ID = Animator.StringToHash(R_HAND_LAUNCHER_CONTAINER_NAME);
        public static readonly int L_HAND_CONTAINER_ID = Animator.StringToHash(L_HAND_CONTAINER_NAME);
        public static readonly int VFX_TREATMENT_CONTAINER_ID = Animator.StringToHash(VFX_TREATMENT_CONTAINER_NAME);
        private const string DRONE_CONTAINER_NAME = "DRONE_CONTAINER";
        private const string R_HAND_PISTOL_CONTAINER_NAME = "R_HAND_PISTOL_CONTAINER";
        private const string R_HAND_RIFLE_CONTAINER_NAME = "R_HAND_RIFLE_CONTAINER";
        private const string R_HAND_HEAVY_CONTAINER_NAME = "R_HAND_HEAVY_CONTAINER";
        private const string R_HAND_LAUNCHER_CONTAINER_NAME = "R_HAND_LAUNCHER_CONTAINER";
        private const string L_HAND_CONTAINER_NAME = "L_HAND_CONTAINER";
        private const string VFX_TREATMENT_CONTAINER_NAME = "VFX_TREATMENT_CONTAINER";

        [SerializeField]
        private AK.Wwise.Event m_weaponSwitchEvent;

        protected override void Awake()
        {
            base.Awake();
            WeaponSwitch.WeaponLogic = this;
            WeaponSwitch.OnSwitched += SetActiveWeapon;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            WeaponSwitch.OnSwitched -= SetActiveWeapon;
        }

        /// <summary>
        /// An index with no stored weapon does nothing: no sound plays and no switch happens.
        /// </summary>
        private void SwitchWeapon(int index)
        {
            if (!Weapons.TryGetValue(index, out BaseWeapon weapon))
            {
                return;
            }
            
            SwitchWeapon(index, weapon);
        }
        
        private void SwitchWeapon(int nextIndex, BaseWeapon nextWeapon)
        {
            // The sound is posted for every switch made here, including Disable's switch to
            // NoWeapon.
            m_weaponSwitchEvent.Post(gameObject);
            WeaponSwitch.Switch(nextWeapon, nextIndex, false);
        }

        public override void Enable() => Enable(ActiveWeaponIndex);
        public override void Enable(int index)
        {
            Enabled = true;
            SwitchWeapon(index);
        }

        public override void Disable()
        {
            Enabled = false;
            SwitchWeapon(ActiveWeaponIndex, NoWeapon);
        }

        public override bool InputUpdate(WeaponInputData inputData)
        {
            // Update decides the return value. BackgroundUpdate runs afterwards either way, even
            // while disabled.
            bool isSequenceStarted = Update();
            BackgroundUpdate();

            return isSequenceStarted;

            bool Update()
            {
                // This runs before the Disabled check, so WeaponSwitch keeps receiving input after
                // Disable, which itself starts a switch to NoWeapon.
                if (WeaponSwitch.Update(inputData))
                {
                    return true;
                }
                
                if (Disabled)
                {
                    return false;
                }

                var switchAxis = inputData.SwitchAxis;
                // IsSwitch is set before the active weapon sees the input. It needs the axis flag,
                // a non-zero axis and at least two weapons.
                inputData.IsSwitch = inputData.IsSwitchAxis && IsSwitchWeapon(switchAxis);
                
                // A true result from the weapon claims the frame, and any switch request waits for
                // a later frame.
                if (ActiveWeapon.Update(inputData))
                {
                    return true;
                }
                
                if (!inputData.IsSwitch)
                {
                    return false;
                }

                // This returns true even when the chosen index has no stored weapon and
                // SwitchWeapon does nothing.
                var nextWeaponIndex = GetNextWeaponIndex(switchAxis);
                SwitchWeapon(nextWeaponIndex);
                return true;
            }

            void BackgroundUpdate()
            {
                for (int i = 0; i < Weapons.Values.Count; i++)
                {
                    Weapons.Values[i].BackgroundUpdate();
                }   
            }
        }

        public override void Replace(int index, Equipment.Base.WeaponData data)
        {
            var weapon = CreateWeapon(data.Config);

            {
                weapon.Level = data.Data.Level;
                weapon.Rarity = data.Data.Rarity;
                // Level and Rarity are set before Init, so Init runs with them in place.
                weapon.Init();
            }

            if (index == ActiveWeaponIndex)
            {
                // For the active slot, the new weapon goes to WeaponSwitch with true as the last
                // argument. Weapons is not changed in this branch.
                WeaponSwitch.Switch(weapon, index, true);
            }
            else
            {
                // For any other slot, the old weapon is destroyed first. IndexedCollection.Replace
                // then removes and re-adds the key, which moves the weapon to the end of Values.
                if (Weapons.ContainsKey(index))
                {
                    Weapons[index].Destroy();
                }

                Weapons.Replace(index, weapon);
            }
        }

        private bool IsSwitchWeapon(float switchAxis)
        {
            // Example: an axis of -1 with three weapons gives true, while an axis of 0, or any
            // axis with only one weapon, gives false.
            return Mathf.Abs(switchAxis) > 0 && Weapons.Count > 1;
        }
    }
}
