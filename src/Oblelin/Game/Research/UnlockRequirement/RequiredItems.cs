/*
 * Checks whether a storage holds a set amount of one item, and tells listeners when warehouse
 * contents change so the check can run again. AreRequirementsMet reads the current count from the
 * inventory storage chosen by m_storageType and compares it with the configured quantity using
 * m_valueComparison. GetEventHandle wraps a subscribe function that hooks the item-added and
 * item-removed events and returns the matching unsubscribe action. AddRequirementData adds
 * nothing, so this requirement puts no data on the entity.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using I2.Loc;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Research.UnlockRequirement
{
    public class RequiredItems : IUnlockRequirement
    {
        [SerializeField]
        private ItemQuantity m_itemQuantity;

        [SerializeField]
        private LocalizedString m_descLockey;

        [SerializeField]
        private ValueComparison m_valueComparison;

        [SerializeField]
        private StorageType m_storageType;

        public ItemQuantity ItemQuantity => this.m_itemQuantity;

        public LocalizedString DescLockey => this.m_descLockey;

        public ValueComparison ValueComparison => this.m_valueComparison;

        public StorageType RequiredStorageType => this.m_storageType;

        public int RequirementCount => 1;

        public bool AreRequirementsMet()
        {
            // Counts only items whose config id matches the configured item id, and only in the
            // storage named by m_storageType.
            int quantity = Singleton<InventorySystem>.Instance.GetStorage(this.m_storageType).GetQuantity(StorageExtension.IfItemConfigIdMatch(this.m_itemQuantity.ItemID));

            // The configured quantity is always the left operand and the stored count the right
            // one. For example, LessThan with 5 configured and 8 stored evaluates 5 < 8 and gives
            // true, while MoreThan gives false.
            switch (this.m_valueComparison)
            {
                case ValueComparison.LessThan:
                    return this.m_itemQuantity.Quantity < quantity;

                case ValueComparison.LessThanOrEqual:
                    return this.m_itemQuantity.Quantity <= quantity;

                case ValueComparison.Equal:
                    return this.m_itemQuantity.Quantity == quantity;

                case ValueComparison.MoreThanOrEqual:
                    return this.m_itemQuantity.Quantity >= quantity;

                case ValueComparison.MoreThan:
                    return this.m_itemQuantity.Quantity > quantity;

                // Any comparison value not listed above counts as unmet.
                default:
                    return false;
            }
        }

        public void AddRequirementData(EntityManager entityManager, Entity entity)
        {
        }

        IEventHandle IUnlockRequirement.GetEventHandle()
        {
            return new UnlockRequirementEventHandle(UnlockRequirementEventDelegate);

            // This is the subscribe function handed to the handle. It returns an action that
            // removes the same two delegates it added, which is why the lambdas are held in locals
            // instead of being created again at removal.
            Action UnlockRequirementEventDelegate(Action listener)
            {
                // Both callbacks ignore the event data, so adding or removing any warehouse item
                // triggers a recheck, not only the configured item.
                Action<StorageItemChangeData> onItemAdded = evt => listener.Invoke();
                Action<StorageItemChangeData> onItemRemoved = evt => listener.Invoke();

                EventBus
                    .AddListener(
                        StorageEvents.WAREHOUSE_ITEM_ADDED,
                        onItemAdded);

                EventBus
                    .AddListener(
                        StorageEvents.WAREHOUSE_ITEM_REMOVED,
                        onItemRemoved);

                return () =>
                {
                    EventBus
                        .RemoveListener(
                            StorageEvents.WAREHOUSE_ITEM_ADDED,
                            onItemAdded);

                    EventBus
                        .RemoveListener(
                            StorageEvents.WAREHOUSE_ITEM_REMOVED,
                            onItemRemoved);
                };
            }
        }
    }
}
