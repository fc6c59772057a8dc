/*
 * Builds and launches loot for a creature, chest or sparkle source. DropLoot gathers item chances
 * from the spawner's own table and, when the current zone has a region component, from that zone's
 * table for this spawner type; it also stores a base item level taken from the player's level. A
 * coroutine then spawns one loot object per chance at a fixed interval, fills in its item and
 * throws it upward and sideways. Spawners with a unique id share a persisted record through
 * LootSpawnerManager, which keeps one-time spawners disabled once opened.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game;
using Oblelin.Game.Item;
using Oblelin.Game.Loot;
using Oblelin.Game.Research;
using Oblelin.Game.WorldMap;
using UnityEngine;
using UnityEngine.VFX;
using Game.Character.Scripts.Level;

public class LootSpawnerLogic : MonoBehaviour
{
    /// <summary>
    /// Upward force given to each loot object; the X and Z ranges below add a random horizontal
    /// push in the spawner's local space.
    /// </summary>
    [SerializeField] private float m_heightForce = 650f;
    [SerializeField] private float m_minXOffset = -100f;
    [SerializeField] private float m_maxXOffset = 100f;
    [SerializeField] private float m_minZOffset = -150f;
    /// <summary>
    /// Both Z bounds are negative by default, so loot is thrown towards the spawner's back.
    /// </summary>
    [SerializeField] private float m_maxZOffset = -50f;
    [SerializeField] private Vector3 m_lootRotationOffset;

    /// <summary>
    /// Seconds between successive loot objects; for example, four items leave the spawner over 0.75
    /// seconds.
    /// </summary>
    [SerializeField] private float m_lootDelay = 0.25f;

    [SerializeField] protected LootSpawnerType m_lootSpawnerType = LootSpawnerType.CREATURE;

    [SerializeField] private Transform m_lootSpawnPos;
    [SerializeField] private GameObject m_lootPrefab;
    [SerializeField] private LootTableConfig m_lootTableConfig;

    [SerializeField] private AK.Wwise.Event m_lootFlyingSFX;

    /// <summary>
    /// When false, the record is one-time: once opened, the spawner deactivates itself the next
    /// time it awakes.
    /// </summary>
    [SerializeField] private bool m_resetStateAfterZoneReload;
    public bool ResetStateAfterZoneReload
    {
        get { return m_resetStateAfterZoneReload; }
    }
    
    [SerializeField] private VisualEffect m_visualEffect;
    
    /// <summary>
    /// Stays null for spawners without a unique id; those are never counted or disabled.
    /// </summary>
    private LootSpawnerData m_data;
    private ReferenceMonoComponent m_referenceMonoComponent;

    /// <summary>
    /// Subclasses can return false to skip the zone's type-specific loot table while still using
    /// their own table.
    /// </summary>
    protected virtual bool UseRegionLootConfig
    {
        get { return true; }
    }

    protected virtual void Awake()
    {
        m_referenceMonoComponent = GetComponent<ReferenceMonoComponent>();

        if (GetUniqueId() != UniqueId.Empty)
        {
            // The returned record may already exist and carry an opened count from an earlier
            // instance.
            m_data = Singleton<LootSpawnerManager>.Instance.Add(this);
            if (m_data.OneTimeOpen && m_data.Opened > 0)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public UniqueId GetUniqueId()
    {
        if (m_referenceMonoComponent)
        {
            return m_referenceMonoComponent.Value;
        }

        return UniqueId.Empty;
    }

    public void DropLoot()
    {
        CalculateLootTable();
    }

    protected void CalculateLootTable()
    {
        // The opening is counted before anything is rolled, so it is recorded even if no item
        // drops.
        if (m_data != null) { ++m_data.Opened; };
        
        List<ItemChance> itemChances = new List<ItemChance>();

        if (m_lootTableConfig != null)
        {
            foreach (LootDrop lootDrop in m_lootTableConfig.LootDrops)
            {
                AddLootDrop(itemChances, lootDrop);
            }
        }

        Zone zone = Singleton<ZoneManager>.Instance.CurrentZone;

        // Without a current zone that has a region component, no zone loot is added and the base
        // level keeps its previous value; CalculateLevel turns an unset 0 into 1.
        if (zone != null && zone.TryGetComponent<ZoneRegionComponent>(out ZoneRegionComponent zoneRegionComponent))
        {
            ZoneConfig zoneConfig = zoneRegionComponent.ZoneConfig;
            
            if (UseRegionLootConfig)
            {
                // Only the zone table that matches this spawner's type is added.
                switch (m_lootSpawnerType)
                {
                    case LootSpawnerType.CREATURE:
                    {
                        if (zoneConfig.CreaturesLootTable != null)
                        {
                            foreach (LootDrop lootDrop in zoneConfig.CreaturesLootTable.LootDrops)
                            {
                                AddLootDrop(itemChances, lootDrop);
                            }
                        }
                        break;
                    }
                    case LootSpawnerType.CHEST:
                    {
                        if (zoneConfig.ChestsLootTable != null)
                        {
                            foreach (LootDrop lootDrop in zoneConfig.ChestsLootTable.LootDrops)
                            {
                                AddLootDrop(itemChances, lootDrop);
                            }
                        }
                        break;
                    }
                    case LootSpawnerType.SPARKLE:
                    {
                        if (zoneConfig.SparklesLootTable != null)
                        {
                            foreach (LootDrop lootDrop in zoneConfig.SparklesLootTable.LootDrops)
                            {
                                AddLootDrop(itemChances, lootDrop);
                            }
                        }
                        break; 
                    }
                }
            }

            {
                int playerLevel = ECS.GetObject<BaseLevelData>(GameData.Instance.PlayerEntity).Level;
                // The player's level is clamped to the zone's range: level 12 in a 5–10 zone gives
                // 10, and level 3 gives 5.
                m_baseItemLevel = Mathf.Clamp(playerLevel, zoneConfig.MinPlayerLevel, zoneConfig.MaxPlayerLevel);
            }
        }

        // Spawning runs in a coroutine over several frames after this method returns.
        StartCoroutine("SpawnLoot", itemChances);
    }

    private void AddLootDrop(List<ItemChance> itemChances, LootDrop lootDrop)
    {
        // Each drop is rolled with the current research drop-chance modifier. Failed rolls return
        // Empty and are left out, so the list length equals the number of items that will spawn.
        float modifier = ResearchEffectGetter<LootDropChanceModifierComponent>.GetModifier();
        ItemChance itemChance = LootHelper.CalculateLootDrop(lootDrop, modifier);
        if (itemChance != ItemChance.Empty)
        {
            itemChances.Add(itemChance);
        }
    }

    protected IEnumerator SpawnLoot(List<ItemChance> itemChances)
    {
        // The spawner's own effect stops as soon as loot starts coming out.
        if (m_visualEffect)
        {
            m_visualEffect.Stop();
        }
        
        for (int i = 0; i < itemChances.Count; i++)
        {
            GameObject loot = Instantiate(m_lootPrefab, m_lootSpawnPos.position, transform.rotation);

            LootLogic lootLogic = loot.GetComponent<LootLogic>();
            if (lootLogic)
            {
                ItemChance itemChance = itemChances[i];
                ItemQuantity itemQuantity = itemChance.RollAmount();
                // Equipment also gets a level and a rolled rarity. UseItemLevel keeps the item's
                // own level; otherwise the zone-based level is used.
                if (itemQuantity.IsEquipment)
                {
                    itemQuantity = itemQuantity.AddLevelAndRarity(itemChance.UseItemLevel ? itemQuantity.Level : CalculateLevel(), CalculateRarity());
                }
                lootLogic.SetItemQuantity(itemQuantity);
                lootLogic.SetActions(itemChance.ActionConfigs);

                // Chest and sparkle loot heads for the destination as soon as its one-second
                // activation passes; creature loot waits for a Player or Drone to enter its
                // trigger.
                if (m_lootSpawnerType == LootSpawnerType.CHEST || m_lootSpawnerType == LootSpawnerType.SPARKLE)
                {
                    lootLogic.SetLootDestinationTarget();
                }
            }

            // Loot without a Rigidbody is placed but not thrown.
            Rigidbody rb = loot.GetComponent<Rigidbody>();
            if (rb)
            {
                Vector3 heightDirection = Vector3.up * m_heightForce;
                // Random local X and Z offsets are rotated by the spawner, then by the extra Euler
                // offset. For example, X = 0 and Z = -100 on an unrotated spawner with no offset
                // gives a force of (0, 650, -100).
                Vector3 launchDirection = transform.rotation * new Vector3(UnityEngine.Random.Range(m_minXOffset, m_maxXOffset), 0.0f, UnityEngine.Random.Range(m_minZOffset, m_maxZOffset));

                launchDirection = Quaternion.Euler(m_lootRotationOffset) * launchDirection;

                rb.AddForce(heightDirection + launchDirection);
            }

            if (m_lootFlyingSFX != null)
            {
                m_lootFlyingSFX.Post(gameObject);
            }
            yield return new WaitForSeconds(m_lootDelay);
        }
    }
    
    private ItemRarity CalculateRarity()
    {
        return SingletonScriptableObject<ItemRarityConfig>.Instance.Roll();
    }

    private int m_baseItemLevel;
    
    private int CalculateLevel()
    {
        // Never below 1, which covers the default level of 0 when no zone has set one.
        return Math.Max(1, m_baseItemLevel);
    }
}
