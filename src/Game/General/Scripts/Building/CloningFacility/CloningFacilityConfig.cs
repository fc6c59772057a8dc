/*
 * Asset holding the cloning facility's tuning: how the charge item is shown, which warehouse items
 * one charge consumes, and how many charges each action costs.
 */
using System.Collections.Generic;
using Oblelin.Game.Item;
using I2.Loc;
using UnityEngine;

namespace Game.General.Scripts.Building.CloningFacility {
    
    [CreateAssetMenu(fileName = "CloningFacilityConfig", menuName = "Oblelin/Config/CloningFacilityConfiguration")]
    public class CloningFacilityConfig : ScriptableObject {
        [SerializeField] private LocalizedString m_chargeItemName;
        [SerializeField] private LocalizedString m_chargeItemDescription;
        [SerializeField] private Sprite m_chargeItemIcon;

        /// <summary>
        /// CloningFacilityHelper requires every entry to be in the warehouse and removes each one
        /// per charge, so an empty array makes charging free.
        /// </summary>
        [SerializeField] private ItemQuantity[] m_requiredItemsForCharge;
        
        [SerializeField] private int m_chargesForReSpawn = 1;
        /// <summary>
        /// Spent by CloningFacilitySystem.TryReSpecUsingCloningCharge.
        /// </summary>
        [SerializeField] private int m_chargesForReSpec = 1;
        [SerializeField] private int m_chargesForReCustomization = 1;
        
        /// <summary>
        /// Read through LocalizedString's implicit string conversion on each access.
        /// </summary>
        public string ChargeItemName => m_chargeItemName;
        public string ChargeItemDescription => m_chargeItemDescription;
        public Sprite ChargeItemIcon => m_chargeItemIcon;
        public IReadOnlyCollection<ItemQuantity> RequiredItems => m_requiredItemsForCharge;
        public int ChargesForReSpawn => m_chargesForReSpawn;
        public int ChargesForReSpec => m_chargesForReSpec;
        public int ChargesForReCustomization => m_chargesForReCustomization;
    }

}
