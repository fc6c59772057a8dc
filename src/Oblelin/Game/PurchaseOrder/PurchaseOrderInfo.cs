/*
 * Serializable description of one purchase order: the items it requires, its reward, the player
 * level needed and a weight set at run time.
 */
using Oblelin.Game.Item;
using System;
using UnityEngine;

namespace Oblelin.Game.PurchaseOrder
{
    [Serializable]
    public class PurchaseOrderInfo
    {
        public ItemQuantity[] RequiredItems;
        public ulong RewardAmount;
        public int CalculateWeight { get => m_calculateWeight; set => m_calculateWeight = value; }
        public int RequirePlayerLevel => m_requirePlayerLevel;

        /// <summary>
        /// Private and without SerializeField, so Unity does not save it; it holds only what is
        /// assigned at run time.
        /// </summary>
        private int m_calculateWeight;
        [SerializeField] private int m_requirePlayerLevel;

        /// <summary>
        /// Stores the caller's array reference and leaves m_requirePlayerLevel at its default of 0.
        /// </summary>
        public PurchaseOrderInfo(ItemQuantity[] quantities, ulong rewardAmount)
        {
            RequiredItems = quantities;
            RewardAmount = rewardAmount;
        }
    }
}
