/*
 * Runs a buying session with one merchant entity. The constructor copies the merchant's
 * SellItemComponent buffer into a local sell list. AddToCart and RemoveFromCart move amounts
 * between that list and a shopping cart, raising events so UI can follow each change. Buy stores
 * every cart line in the warehouse, dispatches purchase events, spends the cart total and writes
 * the reduced sell list back into the buffer. ClearShoppingCart instead discards the cart and
 * rebuilds the sell list from the buffer, which still holds stock from before the current cart.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using System;
using System.Collections.Generic;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Visitor
{
    public class MartketMerchantHelper : IDisposable
    {
        /// <summary>
        /// Working copy of the merchant stock; amounts drop as items go into the cart and rise as
        /// they come back.
        /// </summary>
        private List<ItemQuantityRange> m_sellItemlist;
        /// <summary>
        /// Equipment is added as one line per piece; other items are merged into an existing line
        /// with the same config id.
        /// </summary>
        private List<ItemQuantityRange> m_shoppingCart;

        public IReadOnlyList<ItemQuantityRange> SellItemList => m_sellItemlist;

        public IReadOnlyList<ItemQuantityRange> ShoppingCart => m_shoppingCart;

        public Entity MerchantEntity { get; private set; }

        /// <summary>
        /// Sums amount times current unit price over the cart in ulong, e.g. 3 at 20 plus 1 at 50
        /// gives 110.
        /// </summary>
        public ulong CartTotalPrice
        {
            get
            {
                ulong toReturn = 0;
                ulong itemPrice = 0;
                for (int i = 0; i < m_shoppingCart.Count; i++)
                {
                    itemPrice = (ulong)m_shoppingCart[i].CurrentUnitPrice;
                    toReturn += (ulong)m_shoppingCart[i].CurrentAmount * itemPrice;
                }

                return toReturn;
            }
        }

        public event Action OnSellListChanged;
        public event Action<ItemQuantityRange> OnCartItemAdded;
        public event Action<int> OnCartItemRemoved;
        public event Action<ItemQuantityRange> OnCartItemUpdated;
        public event Action OnShoppingCartCleared;
        public event Action OnConfirmedBuy;

        /// <summary>
        /// No handler can be attached before construction ends, so the NotifyRefresh here raises
        /// nothing; it only runs after the sell list is filled.
        /// </summary>
        public MartketMerchantHelper(Entity merchantEntity)
        {
            m_sellItemlist = new List<ItemQuantityRange>();
            m_shoppingCart = new List<ItemQuantityRange>();

            MerchantEntity = merchantEntity;
            CreateSellingList();
            NotifyRefresh();
        }

        /// <summary>
        /// Drops all subscribers so UI holding this helper stops getting events; the lists and
        /// entity are left as they are.
        /// </summary>
        public void Dispose()
        {
            OnSellListChanged = null;
            OnCartItemAdded = null;
            OnCartItemRemoved = null;
            OnCartItemUpdated = null;
            OnShoppingCartCleared = null;
            OnConfirmedBuy = null;
        }


        /// <summary>
        /// Uses the first sell entry with the item's id. The add goes through only when that entry
        /// holds at least the requested quantity and is not at 0; a missing id or too little stock
        /// only logs an error.
        /// </summary>
        public void AddToCart(ItemQuantity itemQuantity)
        {
            for (int i = 0; i < m_sellItemlist.Count; i++)
            {
                if (m_sellItemlist[i].ItemConfigId == itemQuantity.ItemID)
                {
                    if(m_sellItemlist[i].CurrentAmount >= itemQuantity.Quantity && m_sellItemlist[i].CurrentAmount != 0)
                    {
                        InternalAddToCart(itemQuantity);
                    }
                    else
                    {
                        Debug.LogError($"merchant doesnt have enough item_{itemQuantity}");
                    }

                    return;
                }
            }

            Debug.LogError($"merchant doesnt have enough item_{itemQuantity}");
        }

        /// <summary>
        /// Only the first cart line with the id is checked, so for equipment spread over several
        /// lines this compares against a single line's amount.
        /// </summary>
        public void RemoveFromCart(ItemQuantity itemQuantity)
        {
            for (int i = 0; i < m_shoppingCart.Count; i++)
            {
                if (m_shoppingCart[i].ItemConfigId == itemQuantity.ItemID)
                {
                    if (m_shoppingCart[i].CurrentAmount >= itemQuantity.Quantity)
                    {
                        InternalRemoveFromCart(itemQuantity);
                    }
                    else
                    {
                        Debug.LogError($"shopping cart doesnt have enough item_{itemQuantity}");
                    }
                    return;
                }

            }

            Debug.LogError($"shopping cart doesnt have enough item_{itemQuantity}");
        }


        public void NotifyRefresh()
        {
            OnSellListChanged?.Invoke();
        }

        /// <summary>
        /// The total is read before the cart is cleared, because CartTotalPrice sums the live cart
        /// and would give 0 afterwards.
        /// </summary>
        public void Buy()
        {
            ulong totalPrice = CartTotalPrice;
            IStorage warehouse = Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse);
            ItemQuantity boughEventArg = default;
            for (int i = 0; i < m_shoppingCart.Count; i++)
            {               
                // Each cart line becomes an ItemQuantity with its amount and level, is stored in
                // the warehouse and announced; weapons get an extra event.
                boughEventArg = new ItemQuantity(m_shoppingCart[i].ItemConfigId, m_shoppingCart[i].CurrentAmount, m_shoppingCart[i].CurrentLevel);
                warehouse.Add(boughEventArg);

                EventBus.Dispatch<ItemQuantity>(MerchantEvents.ON_PLAYER_BUY, boughEventArg);

                if (boughEventArg.IsWeapon())
                {
                    EventBus.Dispatch<ItemQuantity>(MerchantEvents.ON_WEAPON_BOUGHT, boughEventArg);
                }
            }

            m_shoppingCart.Clear();
            MoneyHelper.TrySpendMoney(totalPrice);

            // The sell list already holds the reduced stock, so writing it into the buffer makes
            // the purchase persist for later rebuilds.
            UpdateSellingList();
            OnConfirmedBuy?.Invoke();
        }

        /// <summary>
        /// Update the Dynamic Buffer Component by the Sell Item List.
        /// </summary>
        private void UpdateSellingList()
        {
            var list = ECS.GetDynamicBuffer<SellItemComponent>(MerchantEntity);
            list.Clear();
            foreach (var item in m_sellItemlist)
            {
                var sellItem = new SellItemComponent()
                {
                    Item = item
                };
                list.Add(sellItem);

            }
        }

        /// <summary>
        /// Returns cart items by rebuilding the sell list from the buffer, which still holds the
        /// stock saved by the last Buy, rather than adding each line back.
        /// </summary>
        public void ClearShoppingCart()
        {
            m_shoppingCart.Clear();
            CreateSellingList();
            OnShoppingCartCleared?.Invoke();
            OnSellListChanged?.Invoke();
        }

        /// <summary>
        /// Finds the sell entry again, moves the quantity into the cart, and lowers the entry's
        /// amount by the same quantity.
        /// </summary>
        private void InternalAddToCart(ItemQuantity addItem)
        {
            for (int i = m_sellItemlist.Count, j = 0; j < i; j++)
            {
                ItemQuantityRange sellItem = m_sellItemlist[j];

                if (sellItem.ItemConfigId == addItem.ItemID)
                {
                    // non-unique,
                    if (!addItem.IsEquipment)
                    {
                        // An existing cart line for this id is raised in place. For example, a
                        // line of 2 plus an add of 3 becomes 5, the sell entry drops by 3, and
                        // only OnCartItemUpdated fires.
                        for (int k = 0; k < m_shoppingCart.Count; k++)
                        {
                            if (m_shoppingCart[k].ItemConfigId == addItem.ItemID)
                            {
                                ItemQuantityRange cartItem = m_shoppingCart[k];
                                cartItem.CurrentAmount += addItem.Quantity;
                                // shopping item
                                m_shoppingCart[k] = cartItem;
                                // sell list item
                                sellItem.CurrentAmount = m_sellItemlist[j].CurrentAmount - addItem.Quantity;
                                m_sellItemlist[j] = sellItem;

                                OnCartItemUpdated?.Invoke(cartItem);
                                OnSellListChanged?.Invoke();
                                return;
                            }
                        }

                        // First cart line for this id, built with the sell entry's MaxAmount and
                        // both unit prices.
                        ItemQuantityRange newCartItem =
                            new ItemQuantityRange(addItem, 1, sellItem.MaxAmount, sellItem.OriginalUnitPrice, sellItem.CurrentUnitPrice);
                        m_shoppingCart.Add(newCartItem);

                    }
                    else
                    {
                        // Equipment goes in as one cart line per piece, so adding 3 appends 3
                        // identical lines.
                        int _quantity = addItem.Quantity;
                        ItemQuantityRange tempUniqueItem = new ItemQuantityRange(
                            addItem.ItemID, addItem.Rarity, addItem.Level, 1, 1, 1,
                            sellItem.OriginalUnitPrice, sellItem.CurrentUnitPrice);
                        for (int _i = 0; _i < _quantity; _i++)
                        {
                            m_shoppingCart.Add(tempUniqueItem);
                        }
                    }

                    // sell list item
                    sellItem.CurrentAmount = m_sellItemlist[j].CurrentAmount - addItem.Quantity;
                    m_sellItemlist[j] = sellItem;

                    // Both new-line paths report the last cart line, which for equipment is the
                    // last of the pieces just added.
                    OnCartItemAdded?.Invoke(m_shoppingCart[m_shoppingCart.Count - 1]);
                    OnSellListChanged?.Invoke();
                    return;
                }
            }
        }

        /// <summary>
        /// Reverses InternalAddToCart for the first cart line with the id. Equipment drops that
        /// whole line; other items lower its amount and remove the line at 0. Paths that remove a
        /// line break out and return the quantity to the sell entry below, while the partial path
        /// does it inline.
        /// </summary>
        private void InternalRemoveFromCart(ItemQuantity removeItem)
        {
            for (int i = m_shoppingCart.Count, j = 0; j < i; j++)
            {
                if (m_shoppingCart[j].ItemConfigId == removeItem.ItemID)
                {
                    if (removeItem.IsEquipment)
                    {
                        // One equipment line is one piece, so the line is dropped whatever
                        // quantity was requested.
                        m_shoppingCart.RemoveAt(j);
                        OnCartItemRemoved?.Invoke(j);
                    }
                    else
                    {
                        ItemQuantityRange tempItem = m_shoppingCart[j];
                        tempItem.CurrentAmount -= removeItem.Quantity;
                        // E.g. a line of 5 minus 2 keeps 3 and is written back; minus 5 removes it
                        // and its index is reported.
                        if (tempItem.CurrentAmount == 0)
                        {
                            m_shoppingCart.RemoveAt(j);
                            OnCartItemRemoved?.Invoke(j);
                        }
                        else
                        {
                            m_shoppingCart[j] = tempItem;
                            ItemQuantityRange sellItem = default;

                            for (int i2 = 0; i2 < m_sellItemlist.Count; i2++)
                            {
                                if (m_sellItemlist[i2].ItemConfigId == removeItem.ItemID)
                                {
                                    sellItem = m_sellItemlist[i2];
                                    sellItem.CurrentAmount += removeItem.Quantity;
                                    m_sellItemlist[i2] = sellItem;
                                    break;
                                }
                            }

                            OnCartItemUpdated?.Invoke(tempItem);
                            OnSellListChanged?.Invoke();
                            return;
                        }


                    }
                    break;
                }
            }

            // Reached after a line was removed: the quantity goes back to the first sell entry
            // with this id.
            ItemQuantityRange selItem = default;

            for (int l = 0; l < m_sellItemlist.Count; l++)
            {
                if (m_sellItemlist[l].ItemConfigId == removeItem.ItemID)
                {
                    selItem = m_sellItemlist[l];
                    selItem.CurrentAmount += removeItem.Quantity;
                    m_sellItemlist[l] = selItem;
                    break;
                }
            }

            OnSellListChanged?.Invoke();
        }

        /// <summary>
        /// Replaces the local sell list with the buffer's current contents, so cart-driven amount
        /// changes not yet saved by Buy are lost.
        /// </summary>
        private void CreateSellingList()
        {
            m_sellItemlist.Clear();
            var buffer = ECS.GetDynamicBuffer<SellItemComponent>(MerchantEntity);
            foreach (var item in buffer)
            {
                m_sellItemlist.Add(item.Item);
            }

        }
    }
}
