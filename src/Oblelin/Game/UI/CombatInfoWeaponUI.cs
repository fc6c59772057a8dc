/*
 * Shows the player's two weapon slots: icons for the active and the other weapon, an ammo or heat
 * gauge for the active one, and the secondary attack widget. Weapon changes refresh the gauges and
 * dispatch state flags at once. Icons change only when SwapWeaponIcon is called, which this class
 * does once when data is set. The State values are extra dispatcher events exposed through
 * AdditionalEvents.
 */
using System;
using Oblelin.Engine.UI;
using Engine.OperationGraph.Operations.Interfaces;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.Weapons.Ranged;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class CombatInfoWeaponUI : DataWidget<BaseWeaponLogic>, IUICustomEventProvider
    {
        private enum State
        {
            /// <summary>
            /// Each value is a single high bit, used as its own custom UI event mask.
            /// </summary>
            SecondaryWeaponActive = 1 << 20,
            HasSecondaryWeapon = 1 << 21,
            UsingHeatSystem = 1 << 22,
            SwitchWeapon = 1 << 23
        }

        [SerializeField] private Image m_activeWeaponIcon;
        [SerializeField] private Sprite m_defaultSecondaryAttackSprite;
        [SerializeField] private Image[] m_secondaryAttackIcons;
        [SerializeField] private Image m_secondaryWeaponIcon;
        [SerializeField] private CombatInfoAmmoUI m_currentAmmo;
        [SerializeField] private CombatInfoHeatUI m_currentHeat;
        [SerializeField] private SecondaryAttackUI m_secondaryAttackUI;

        public Type AdditionalEvents => typeof(State);
        
        protected override void OnDataSet(BaseWeaponLogic data)
        {
            data.ActiveWeaponChanged += OnActiveWeaponChanged;
            RefreshWeapons(true);
            SwapWeaponIcon();
        }

        protected override void OnDataRelease(BaseWeaponLogic data)
        {
            data.ActiveWeaponChanged -= OnActiveWeaponChanged;
        }

        private void OnActiveWeaponChanged(int active, BaseWeapon weapon)
        {
            RefreshWeapons(false);
        }
        
        public void SwapWeaponIcon()
        {
            var activeIndex = Data.ActiveWeaponIndex;
            // Slots 0 and 1 are paired: when slot 1 is active the other is 0, and for any other
            // active index it is 1.
            var secondaryIndex = activeIndex == 1 ? 0 : 1;
            
            var hasPrimary = Data.TryGetWeapon(activeIndex, out var primaryWeapon);
            var hasSecondary = Data.TryGetWeapon(secondaryIndex, out var secondaryWeapon);
            
            m_activeWeaponIcon.enabled = hasPrimary;
            m_secondaryWeaponIcon.enabled = hasSecondary;

            // With no active weapon, the other icons keep their previous sprites.
            if (!hasPrimary)
            {
                return;
            }
             
            m_activeWeaponIcon.sprite = primaryWeapon?.BaseConfig.CombatHUDIcon; 

            var primarySecondaryIcon = primaryWeapon?.BaseConfig.SecondaryAttackIcon;
            foreach (var secondaryAttackIcon in m_secondaryAttackIcons)
            {
                // Falls back to the default sprite when the weapon's config has no secondary
                // attack icon; every secondary attack image gets the same sprite.
                secondaryAttackIcon.sprite = primarySecondaryIcon ? primarySecondaryIcon : m_defaultSecondaryAttackSprite;
            }

            if (!hasSecondary)
            {
                return;
            }
            
            m_secondaryWeaponIcon.sprite = secondaryWeapon?.BaseConfig.CombatHUDIcon;
        }
        
        private void RefreshWeapons(bool instant)
        {
            var activeIndex = Data.ActiveWeaponIndex;
            var unactiveIndex = activeIndex == 1 ? 0 : 1;
            Data.TryGetWeapon(activeIndex, out var primaryWeapon);
            
            var isRanged = false;
            // Only a pistol that gains heat from primary fire uses the heat gauge. Every other
            // weapon, including a pistol with zero accumulation, gets the ammo gauge, which
            // receives null when the weapon is not an ICapacity.
            if(primaryWeapon is PistolWeapon pistol) 
                isRanged = pistol.Config.PrimaryHeatAccumulationRate > 0;

            if (isRanged)
                m_currentHeat.Setup(primaryWeapon as IWeaponHeat);
            else
                m_currentAmmo.Setup(primaryWeapon as ICapacity);
            
            // Flags are dispatched on every refresh so the layout can switch gauges and show or
            // hide the other slot. SecondaryWeaponActive is true when slot 1 holds the active
            // weapon.
            m_dispatcher.Dispatch((UIEventMask)State.UsingHeatSystem, isRanged, instant);
            // The secondary attack widget is shown only for pistols and is set up with null
            // otherwise.
            m_secondaryAttackUI.SetVisibility(primaryWeapon is PistolWeapon, false);
            m_secondaryAttackUI.Setup(primaryWeapon as PistolWeapon);

            var hasSecondaryWeapon = Data.TryGetWeapon(unactiveIndex, out var secondaryWeapon);
            m_dispatcher.Dispatch((UIEventMask)State.HasSecondaryWeapon, hasSecondaryWeapon, instant);
            m_dispatcher.Dispatch((UIEventMask)State.SecondaryWeaponActive, activeIndex == 1, instant);
        }
    }
}
