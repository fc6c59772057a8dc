/*
 * Defines a serializable group of weighted item entries with a name, description, drop chance and
 * unlock requirements. The group's own entries and those of an optional shared loot config are
 * merged into one list, which the ItemChance property returns. Unity's serialization callbacks
 * rebuild that list, and the total weight is recomputed just before serializing.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Game.Item;
using Oblelin.Game.Loot;
using Oblelin.Game.Research;
using UnityEngine;
using I2.Loc;
using Sirenix.Serialization;
using UnlockRequirement = Oblelin.Game.Research.UnlockRequirement;

[System.Serializable]
public class LootDrop : ISerializationCallbackReceiver
{
    public List<ItemChance> ItemChance => m_loot;
    public float LootDropChance => m_lootDropChance;
    public LocalizedString LootDropName => m_lootDropName;
    public LocalizedString LootDropDescription => m_lootDropDescription;
    public int TotalWeight => m_totalWeight;
    public UnlockRequirement.UnlockRequirements UnlockRequirements => m_unlockRequirements;

    [SerializeField]
    private LocalizedString m_lootDropName;
    [SerializeField]
    private LocalizedString m_lootDropDescription;
    [SerializeField]
    private List<ItemChance> m_itemChance;
    [OdinSerialize]
    private UnlockRequirement.UnlockRequirements m_unlockRequirements;
    [SerializeField]
    private SharedLootConfig m_sharedLootConfig;

    /// <summary>
    /// Not serialized, so it only exists after UpdateLoot runs in one of the callbacks.
    /// </summary>
    private List<ItemChance> m_loot;

    [SerializeField]
    private int m_totalWeight;
    /// <summary>
    /// The inspector limits this value to 0 through 100.
    /// </summary>
    [SerializeField]
    [Range(0f, 100f)]
    private float m_lootDropChance;

    public void OnBeforeSerialize()
    {
        this.UpdateLoot();

        // Sums the merged entries, so shared weights count too; own weights 3 and 5 plus a shared
        // 2 give 10.
        m_totalWeight = 0;
        foreach (var loot in m_loot)
        {
            m_totalWeight += loot.ItemWeight;
        }
    }

    public void OnAfterDeserialize()
    {
        this.UpdateLoot();
    }

    private void UpdateLoot()
    {
        // A new list each time keeps repeated callbacks from appending the shared entries again.
        m_loot = new List<ItemChance>();
        m_loot.AddRange(m_itemChance);

        if (m_sharedLootConfig != null && m_sharedLootConfig.ItemChance != null)
        {
            m_loot.AddRange(m_sharedLootConfig.ItemChance);
        }
    }
}
