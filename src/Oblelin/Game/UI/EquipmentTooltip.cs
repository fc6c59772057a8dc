/*
 * Fills an equipment tooltip from EquipmentTooltipUIData: the item view, equipment view,
 * comparison view, rarity state, a weapon flag and up to two unmet attribute requirements. Setup
 * checks that the current item is equipment with an EquipmentItemConfig, and otherwise logs an
 * error and stops. Only after that check does it call DisplayRequirements, whose cast relies on
 * it.
 */
using System.Collections.Generic;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using Oblelin.Game.Item;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New.Weapons;
using TMPro;
using Unity.Entities;
using Oblelin.Game.Equipment;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class EquipmentTooltip : UIWidget, ISetupable<EquipmentTooltipUIData>, IUICustomEventProvider, IUIEnumEventProvider<ItemRarity>
    {
        [SerializeField]
        private ItemViewDispatcher m_itemViewDispatcher; 
        
        [SerializeField]
        private EquipmentViewDispatcher m_equipmentViewDispatcher;
        
        [SerializeField]
        private EquipmentComparisonViewDispatcher m_equipmentComparisonViewDispatcher;

        [SerializeField]
        private EquipmentTooltipRequirement m_requirement1;
        
        [SerializeField]
        private EquipmentTooltipRequirement m_requirement2;

        private EquipmentTooltipUIData m_equipmentTooltipUIData;
        /// <summary>
        /// Exposes the AdditionalUIState type so its flags, cast to UIEventMask, can be dispatched
        /// alongside the standard events.
        /// </summary>
        public System.Type AdditionalEvents => typeof(AdditionalUIState);

        enum AdditionalUIState
        {
            IsWeapon = 1 << 20,
            HasRequirement = 1 << 21,
        }

        public void Setup(EquipmentTooltipUIData equipmentTooltipUIData)
        {
            // Stored first because DisplayRequirements reads the entity and the item from this
            // field.
            m_equipmentTooltipUIData = equipmentTooltipUIData;

            ItemQuantity quantity = equipmentTooltipUIData.CurrentEquipmentItem;
            if (!quantity.IsEquipment)
            {
                Debug.LogError($"{quantity} is not an equipment");
                // On either failed check, the views keep whatever they showed before.
                return;
            }

            if (!(quantity.Config is EquipmentItemConfig equipmentItemConfig))
            {
                Debug.LogError($"{quantity} is missing an equipment item config");
                return;
            }

            m_itemViewDispatcher.Setup(quantity);
            m_equipmentViewDispatcher.Setup(equipmentItemConfig);
            m_equipmentComparisonViewDispatcher.Setup(equipmentTooltipUIData);
            
            m_dispatcher.SetState(quantity.Rarity, true);
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.IsWeapon, equipmentItemConfig.EquipmentConfig is BaseWeaponConfig);
            DisplayRequirements();

        }

        private void DisplayRequirements()
        {
            // Requirements are read for the item's level, while the character's values are read
            // without a level.
            CharacterAttributesComponent requirementAttributes = (m_equipmentTooltipUIData.CurrentEquipmentItem.Config as EquipmentItemConfig).EquipmentConfig.AttributesRequirements;
            CharacterAttributesComponent characterAttributes = ECS.Get<CharacterAttributesComponent>(m_equipmentTooltipUIData.Entity);
            int level = m_equipmentTooltipUIData.CurrentEquipmentItem.Level;
            List<CharacterAttribute> unmetAttributes = new List<CharacterAttribute>();
            // Each attribute whose requirement exceeds the character's value is collected in enum
            // order. For example, a requirement of 12 against a character value of 10 is unmet,
            // while 5 against 8 is not.
            foreach (CharacterAttribute val in System.Enum.GetValues(typeof(CharacterAttribute)))
            {
                if (requirementAttributes.Get(val, level) > characterAttributes.Get(val))
                {
                    unmetAttributes.Add(val);
                }
            }

            int count = unmetAttributes.Count;
            
            // Only the first two unmet attributes get a row; a third or later one only counts
            // towards the HasRequirement flag.
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.HasRequirement, count > 0);
            m_requirement1.gameObject.SetActive(count > 0);
            if (count > 0)
            {
                CharacterAttribute attr = unmetAttributes[0];
                m_requirement1.Setup(attr, requirementAttributes.Get(attr, level), characterAttributes.Get(attr));
            }
            m_requirement2.gameObject.SetActive(count > 1);
            if (count > 1)
            {
                CharacterAttribute attr = unmetAttributes[1];
                m_requirement2.Setup(attr, requirementAttributes.Get(attr, level), characterAttributes.Get(attr));
            }
        }

    }
}
