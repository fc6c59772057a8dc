/*
 * Holds one PlayerActionBitMask for each of eight player actions, set in the inspector on a
 * component and exposed through read-only properties.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using System;
using UnityEngine;

namespace Game.General.Scripts.Player
{
    [Serializable]
    public class PlayerActionInterruptionData : MonoBehaviour
    {
        /// <summary>
        /// Each mask field pairs with a read-only property of the same name. Nothing in this class
        /// writes the masks at runtime, so their values come only from serialization.
        /// </summary>
        [SerializeField]
        private PlayerActionBitMask m_move;
        public PlayerActionBitMask Move => m_move;

        [SerializeField]
        private PlayerActionBitMask m_roll;
        public PlayerActionBitMask Roll => m_roll;

        [SerializeField]
        private PlayerActionBitMask m_primaryAttack;
        public PlayerActionBitMask PrimaryAttack => m_primaryAttack;

        [SerializeField]
        private PlayerActionBitMask m_secondaryAttack;
        public PlayerActionBitMask SecondaryAttack => m_secondaryAttack;

        [SerializeField]
        private PlayerActionBitMask m_activeSkill;
        public PlayerActionBitMask ActiveSkill => m_activeSkill;

        [SerializeField]
        private PlayerActionBitMask m_weaponSwitch;
        public PlayerActionBitMask WeaponSwitch => m_weaponSwitch;

        [SerializeField]
        private PlayerActionBitMask m_weaponReload;
        public PlayerActionBitMask WeaponReload => m_weaponReload;

        [SerializeField]
        private PlayerActionBitMask m_interact;
        public PlayerActionBitMask Interact => m_interact;
    }
}
