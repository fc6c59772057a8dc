/*
 * Top-level combat HUD for the player. On enable it fetches the player from GameData and sets it
 * as data, which wires the weapon, roll and buff widgets. It also plays a switch animation
 * whenever the active weapon changes.
 */
using Oblelin.Engine.UI;
using Oblelin.Engine;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.Player;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class CombatInfoUI : DataWidget<PlayerCharacterLogic>
    {
        private PlayerCharacterLogic m_player;

        [SerializeField] private BuffDebuffUI m_buffDebuffUI;
        [SerializeField] private CombatInfoWeaponUI m_weaponUI;
        [SerializeField] private RollLogicUI m_rollLogicUI;
        [SerializeField] private Animator m_weaponAnimator;

        protected override void OnDataSet(PlayerCharacterLogic data)
        {
            // Reads m_player, which OnEnable assigns just before calling Setup.
            m_weaponUI.Setup(m_player.WeaponLogic);
            m_player.WeaponLogic.ActiveWeaponChanged += TriggerSwitchAnimation;
            
            m_rollLogicUI.Setup(m_player.RollLogic);
            
            m_buffDebuffUI.Setup(m_player);
        }
        
        protected override void OnDataRelease(PlayerCharacterLogic data)
        {
            data.WeaponLogic.ActiveWeaponChanged -= TriggerSwitchAnimation;
        }

        private void TriggerSwitchAnimation(int activeWeaponIndex, BaseWeapon activeWeapon)
        {
            // The trigger name is hashed on every call, and the Animator needs a trigger named
            // Switch.
            m_weaponAnimator.SetTrigger(Animator.StringToHash("Switch"));
        }

        /// <summary>
        /// Forwards to the weapon widget's icon swap, which that widget otherwise runs only when
        /// its data is set.
        /// </summary>
        public void SwapWeaponIconEvent()
        {
            m_weaponUI.SwapWeaponIcon();
        }

        private void OnEnable()
        {
            m_player = Singleton<GameData>.Instance.Player?.GetComponent<PlayerCharacterLogic>();
            Setup(m_player);
        }
    }
}
