/*
 * Carries what an equipment tooltip needs: the character entity, the item being shown and an
 * optional item to compare it with. The item stacks stay private and are exposed as ItemQuantity
 * values.
 */
using Oblelin.Game.Character;
using Oblelin.Game.Equipment;
using Oblelin.Game.UI;
using Oblelin.Game.Item;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New.Weapons;
using JetBrains.Annotations;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public struct EquipmentTooltipUIData
    {
        public Entity Entity;

        public ItemQuantity CurrentEquipmentItem => CurrentEquipmentInstance.QuantityData;
        private ItemStackInstance CurrentEquipmentInstance;

        /// <summary>
        /// Yields ItemQuantity.Empty when no compared instance is set, instead of reading its
        /// QuantityData.
        /// </summary>
        public ItemQuantity ComparedEquipmentItem => ComparedEquipmentInstance == ItemStackInstance.Empty ? ItemQuantity.Empty : ComparedEquipmentInstance.QuantityData;
        private ItemStackInstance ComparedEquipmentInstance;

        /// <summary>
        /// Set independently of the compared instance; the constructor defaults it to false.
        /// </summary>
        public bool IsComparing;

        public EquipmentTooltipUIData(Entity entity, ItemStackInstance currentEquipmentInstance, ItemStackInstance comparedEquipmentInstance = default, bool isComparing = false)
        {
            Entity = entity;
            CurrentEquipmentInstance = currentEquipmentInstance;
            ComparedEquipmentInstance = comparedEquipmentInstance;
            IsComparing = isComparing;
        }
    }
}
