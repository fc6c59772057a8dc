/*
 * Defines one serializable drop entry: an item stack, its weight, an optional quantity range, an
 * item-level flag and a list of action configs. RollAmount builds a fresh stack from the stored
 * one and keeps its config and level. When the range flag is set, RollAmount scales the quantity
 * by a random multiplier. Equality compares item, weight and the action-config list.
 */
using System;
using System.Collections.Generic;
using Oblelin.Game;
using Oblelin.Game.Item;
using UnityEngine;

/// <summary>
/// An item and the chance of it dropping
/// </summary>
[Serializable]
public class ItemChance
{
    [SerializeField]
    private ItemQuantity m_item;
    /// <summary>
    /// Relative weight, summed with the other entries into the owning LootDrop's total weight.
    /// </summary>
    [SerializeField]
    private int m_itemWeight;
    [SerializeField]
    private bool m_isRange;
    [SerializeField]
    private int m_minAmount = 1;
    [SerializeField]
    private int m_maxAmount = 1;
    [SerializeField]
    private bool m_useItemLevel;
    [SerializeField]
    private List<ActionConfig> m_actionConfigs;

    /// <summary>
    /// Shared instance with weight zero and no action configs.
    /// </summary>
    public static ItemChance Empty { get; } = new ItemChance(ItemQuantity.Empty, 0, null);

    public ItemQuantity Item => m_item;

    public int ItemWeight => m_itemWeight;

    public List<ActionConfig> ActionConfigs => m_actionConfigs;
    public bool UseItemLevel => m_useItemLevel;
    public int MinAmount => m_minAmount;
    public int MaxAmount => m_maxAmount;

    public ItemQuantity RollAmount()
    {
        // Unity's integer Random.Range excludes its maximum, so the +1 makes the maximum
        // inclusive; with min 2, max 4 and a quantity of 5 the result is 10, 15 or 20.
        return new ItemQuantity(m_item.Config, m_isRange ? UnityEngine.Random.Range(m_minAmount, m_maxAmount + 1) * m_item.Quantity : m_item.Quantity, m_item.Level);
    }

    public ItemChance()
    {
        m_minAmount = 1;
        m_maxAmount = 1;
    }

    public ItemChance(ItemQuantity itemQuantity, int itemWeight, List<ActionConfig> actionConfigs)
    {
        m_item = itemQuantity;
        m_itemWeight = itemWeight;
        m_actionConfigs = actionConfigs;
        m_minAmount = 1;
        m_maxAmount = 1;
    }

    public override bool Equals(object obj)
    {
        if (!(obj is ItemChance ic))
        {
            return false;
        }
        else
        {
            return this == ic;
        }
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public static bool operator ==(ItemChance lhs, ItemChance rhs)
    {
        // Action configs are compared as list references, so two separate lists with the same
        // contents count as different.
        return
            lhs.Item == rhs.Item &&
            lhs.ItemWeight == rhs.ItemWeight &&
            lhs.ActionConfigs == rhs.ActionConfigs;
    }

    public static bool operator !=(ItemChance lhs, ItemChance rhs)
    {
        return !(lhs == rhs);
    }
}
