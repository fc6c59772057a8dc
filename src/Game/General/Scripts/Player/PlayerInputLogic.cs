/*
 * Reads player input from InputManager for combat and general actions. Attack buttons are tracked
 * through input action callbacks that follow the held state. One-shot actions are collected in
 * ReadInput and kept until ResetInput clears them. ToWeaponInputData packs the current state into
 * a WeaponInputData, and an implicit conversion calls it.
 */
using Game.Combat.Scripts.Weapons_New;
using Oblelin.Game.Input;
using Game.General.Scripts.Player.Base;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Game.General.Scripts.Player
{
    public class PlayerInputLogic : BaseInputLogic
    {
        public virtual Vector2 MousePosition => InputManager.MousePosition;
        public override Vector2 MoveVector2 => InputManager.General.Move.ReadValue<Vector2>();
        public virtual float SwitchWeaponAxis => InputManager.Combat.SwitchWeapon.ReadValue<float>();
        public override bool Interact { get; set; }
        public virtual bool Roll { get; set; }

        public virtual bool Fire1Down { get; set; }
        public virtual bool Fire2Down { get; set; }

        public virtual bool Reload { get; set; }
        public virtual bool Skill1 { get; set; }
        public virtual bool Skill2 { get; set; }
        public virtual bool Skill3 { get; set; }
        public virtual bool Skill4 { get; set; }

        protected virtual void Awake()
        {
            // Subscribing both performed and canceled to one handler lets Fire1Down follow the
            // button: ReadValueAsButton gives true on press and false on release.
            InputManager.Combat.PrimaryAttack.performed += PrimaryAttackOnPerformed;
            InputManager.Combat.PrimaryAttack.canceled += PrimaryAttackOnPerformed;
            InputManager.Combat.SecondaryAttack.performed += SecondaryAttackOnPerformed;
            InputManager.Combat.SecondaryAttack.canceled += SecondaryAttackOnPerformed;
        }

        private void SecondaryAttackOnPerformed(InputAction.CallbackContext context)
        {
            Fire2Down = context.ReadValueAsButton();
        }

        private void PrimaryAttackOnPerformed(InputAction.CallbackContext context)
        {
            Fire1Down = context.ReadValueAsButton();
        }

        public virtual void ReadInput()
        {
            // OR-ing keeps a press seen in any earlier read until ResetInput, so a trigger is not
            // lost between reading and consumption.
            Interact |= InputManager.General.Interact.triggered;
            
            Roll |= InputManager.General.Roll.triggered;
            Reload |= InputManager.Combat.Reload.triggered;
            
            Skill1 |= InputManager.Combat.Skill1.triggered;
            Skill2 |= InputManager.Combat.Skill2.triggered;
            Skill3 |= InputManager.Combat.Skill3.triggered;
            Skill4 |= InputManager.Combat.Skill4.triggered;
        }

        /// <summary>
        /// Fire1Down and Fire2Down are left alone because the attack callbacks set them.
        /// </summary>
        public virtual void ResetInput()
        {
            Interact = false;
            Roll = false;
            Reload = false;
            
            Skill1 = false;
            Skill2 = false;
            Skill3 = false;
            Skill4 = false;
        }

        public virtual WeaponInputData ToWeaponInputData()
        {
            int skillIndex = 0;
            bool isSkillExecute = false;
            // When several skills are set, the later checks win: Skill1 and Skill3 together give
            // index 2. With no skill set, index 0 is sent with IsSkillExecute false.
            if (Skill1) {
                skillIndex = 0;
                isSkillExecute = true;
            }
            if (Skill2) {
                skillIndex = 1;
                isSkillExecute = true;
            }
            if (Skill3) {
                skillIndex = 2;
                isSkillExecute = true;
            }
            if (Skill4) {
                skillIndex = 3;
                isSkillExecute = true;
            }

            var data = new WeaponInputData()
            {
                IsPrimary = Fire1Down,
                IsSecondary = Fire2Down,
                IsReload = Reload,
                SwitchAxis = SwitchWeaponAxis,
                SkillIndex = skillIndex,
                IsSkillExecute = isSkillExecute
            };

            return data;
        }

        /// <summary>
        /// Lets a PlayerInputLogic be passed where a WeaponInputData is expected; each conversion
        /// takes a fresh snapshot.
        /// </summary>
        public static implicit operator WeaponInputData(PlayerInputLogic inputLogic)
        {
            return inputLogic.ToWeaponInputData();
        }

        public override string ToString()
        {
            return $"[Fire1Down = {Fire1Down}][Fire2Down = {Fire2Down}][Reload = {Reload}][SwitchAxis = {SwitchWeaponAxis}]";
        }
    }
}
