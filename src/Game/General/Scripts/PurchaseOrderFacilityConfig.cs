/*
 * Asset holding purchase-order facility settings: a maximum order count that defaults to 3, two
 * extra-weight tuning values, and the purchase orders, which can be sorted in place by required
 * player level.
 */
using System;
using System.Collections.Generic;
using Oblelin.Game.PurchaseOrder;
using Game.General.Scripts.RandomUtils;
using UnityEngine;

namespace Game.General.Scripts
{
    [CreateAssetMenu( fileName = "PurchaseOrderFacilityConfig",
        menuName = "Oblelin/Config/PurchaseOrderFacilityConfiguration" )]
    public class PurchaseOrderFacilityConfig : ScriptableObject
    {
        [SerializeField]
        int m_maxPurchaseOrderCount = 3;
        [SerializeField]
        float m_extraWeightExponent;
        [SerializeField]
        int m_extraWeightRange;
        [SerializeField]
        PurchaseOrderInfo[] m_purchaseOrders;

        public int ExtraWeightRange => m_extraWeightRange;
        public float ExtraWeightExponent => m_extraWeightExponent;
        public int MaxPurchaseOrderCount => m_maxPurchaseOrderCount;
        public IReadOnlyCollection< PurchaseOrderInfo > PurchaseOrders => m_purchaseOrders;

        public void SortPurchaseOrderList()
        {
            // Sorts the serialized array in place by ascending RequirePlayerLevel, so
            // PurchaseOrders, which exposes the same array, shows the new order; Array.Sort is
            // unstable, so orders with equal levels may swap.
            Array.Sort( m_purchaseOrders, ( order1, order2 ) => order1.RequirePlayerLevel.CompareTo( order2.RequirePlayerLevel ) );
        }
    }
}
