/*
 * Moves items between two inventory storages, the shop inventory and the warehouse. The stocking
 * methods move items or whole stacks from the warehouse into the shop, and the removal methods
 * move them back, each returning the storage call's success flag. GetShopItems expands the shop's
 * contents into one entry per full stack plus a remainder. GetVisitorPreferences counts wish-list
 * entries across every visitor entity matched by an ECS query, which is built from a factory
 * delegate.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Oblelin.Game.Visitor;
using System.Collections.Generic;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

public class ShopManager : Oblelin.Engine.Singleton<ShopManager>
{
    public int ShopCapacity => InventorySystem.Instance.GetStorage(StorageType.ShopInventory).MaxCapacity;
    public int ShopCount => InventorySystem.Instance.GetStorage(StorageType.ShopInventory).UsedCapacity;

    /// <summary>
    /// Matches entities that carry the visitor tag, the wish-list buffer and
    /// UnityInstanceComponent, all read-only.
    /// </summary>
    EntityQueryWrapper m_visitorShopItemQuery = new EntityQueryWrapper(() =>
    {
        var ecsDesc = new EntityQueryDesc()
        {
            All = new ComponentType[] {
                    ComponentType.ReadOnly<VisitorTagComponent>(),
                    ComponentType.ReadOnly<VisitorWishListElementData>(),
                    ComponentType.ReadOnly<UnityInstanceComponent>() }
        };

        return ECS.GetEntityQuery(ecsDesc);
    });

    public IReadOnlyList<ItemQuantity> GetShopItems()
    {
        var shopItems = InventorySystem.Instance.GetStorage(StorageType.ShopInventory).GetAllItems();

        var itemList = new List<ItemQuantity>();

        foreach (var itemInstance in shopItems)
        {
            //split item to check the generated list
            var itemConfig = itemInstance.Config;
            int itemConfigQuantity = itemInstance.StackSize;
            int currentItemQuantity = itemInstance.Quantity;
            int levelInt = itemInstance.CurrentLevel;

            // For example, a quantity of 25 with a stack size of 10 yields two entries of 10 and
            // one of 5. A stack size of 0 throws a DivideByZeroException here.
            int numberOfItemsOfConfigQuantity = currentItemQuantity / itemConfigQuantity;
            for (int i = 0; i < numberOfItemsOfConfigQuantity; i++)
            {
                itemList.Add(new ItemQuantity(itemConfig, itemConfigQuantity, levelInt));
            }

            int leftOvers = currentItemQuantity - (itemConfigQuantity * numberOfItemsOfConfigQuantity);

            if (leftOvers > 0)
            {
                itemList.Add(new ItemQuantity(itemConfig, leftOvers, levelInt));
            }
        }

        return itemList;
    }

    public IReadOnlyDictionary<ItemConfig, int> GetVisitorPreferences()
    {
        var itemRatingDictionary = new Dictionary<ItemConfig, int>();

        // The native array uses TempJob allocation, and it is disposed at the end of this method.
        var visitorList = m_visitorShopItemQuery.Query.ToEntityArray(Allocator.TempJob);

        for (int i = 0; i < visitorList.Length; i++)
        {
            var buffer = ECS.GetDynamicBuffer<VisitorWishListElementData>(visitorList[i]);

            // Each wish-list element counts once, so a visitor listing the same item twice adds 2
            // to that item.
            for (int j = 0; j < buffer.Length; j++)
            {
                var wishData = buffer[j];

                var itemId = wishData.Id;
                var itemConfig = ObjectDatabase.Instance.GetObject<ItemConfig>(itemId);

                if (itemRatingDictionary.ContainsKey(itemConfig))
                {
                    itemRatingDictionary[itemConfig] += 1;
                }
                else
                {
                    itemRatingDictionary.Add(itemConfig, 1);
                }
            }
        }

        visitorList.Dispose();
        return itemRatingDictionary;
    }

    public bool TryAddItemIntoShop(ItemQuantity item)
    {
        // Like the TryMoveItemIntoShop overloads, this moves the quantity out of the warehouse
        // rather than creating items.
        var storageType = StorageType.ShopInventory;
        var shopStorage = InventorySystem.Instance.GetStorage(storageType);

        var storage = InventorySystem.Instance.GetStorage(StorageType.Warehouse);

        return storage.TryMoveItem(shopStorage, item);
    }

    public bool TryMoveItemIntoShop(ItemStackInstance from, int moveQuantity)
    {
        var storageType = StorageType.ShopInventory;
        var shopStorage = InventorySystem.Instance.GetStorage(storageType);

        var storage = InventorySystem.Instance.GetStorage(StorageType.Warehouse);

        var quantity = from.QuantityData;
        // The request carries the stack's item data, with its quantity set to moveQuantity.
        quantity.Quantity = moveQuantity;

        return storage.TryMoveItem(shopStorage, quantity);
    }

    public bool TryMoveItemIntoShop(ItemStackInstance itemStackInstance)
    {
        var storageType = StorageType.ShopInventory;
        var shopStorage = InventorySystem.Instance.GetStorage(storageType);

        var storage = InventorySystem.Instance.GetStorage(StorageType.Warehouse);

        // Moves the stack instance as a whole instead of a quantity.
        return storage.TryMoveItemStack(shopStorage, itemStackInstance);
    }

    public bool TryRemoveItemFromShop(ItemQuantity item)
    {
        var storageType = StorageType.ShopInventory;
        var shopStorage = InventorySystem.Instance.GetStorage(storageType);

        var storage = InventorySystem.Instance.GetStorage(StorageType.Warehouse);

        return shopStorage.TryMoveItem(storage, item);
    }

    public bool TryRemoveItemOfTypeFromShop(ItemConfig itemConfig)
    {
        var shopStorage = InventorySystem.Instance.GetStorage(StorageType.ShopInventory);

        var storage = InventorySystem.Instance.GetStorage(StorageType.Warehouse);

        // Requests the shop's full quantity of this item id, so a successful move returns all of
        // it to the warehouse.
        return shopStorage.TryMoveItem(storage, new ItemQuantity(itemConfig, shopStorage.GetQuantity(itemConfig.Id)));
    }

    public bool TryClearShop()
    {
        var shopStorage = InventorySystem.Instance.GetStorage(StorageType.ShopInventory);
        var storage = InventorySystem.Instance.GetStorage(StorageType.Warehouse);

        // Passes every shop item to a single TryMoveItems call, so the returned flag covers the
        // whole batch.
        return shopStorage.TryMoveItems(storage, shopStorage.GetAllItemCopy());
        
    }
}
