/*
 * Runs a lootbox that, once opened, dispatches an event, plays its animation and sound, spawns
 * loot through the inherited CalculateLootTable after a delay, then raises OnOpened and destroys
 * itself. When enemy interaction is turned off, it waits for the first zone load, then follows the
 * player's threat source. While the player threatens anything, the box cannot be interacted with.
 * OnDestroy removes whichever subscription is still active.
 */
using System;
using System.Collections;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.AI;
using Oblelin.Game.Interactions;
using Oblelin.Game.Item;
using Oblelin.Game.Loot;
using Sirenix.Serialization;
using UnityEngine;
using Random = UnityEngine.Random;
using AK.Wwise;

public class LootboxLogic : LootSpawnerLogic
{
    public int PickUpMasteryPoints => m_pickUpMasteryPoints;
    protected override bool UseRegionLootConfig => m_useRegionLootConfig;
    
    public Action OnOpened;
    
    [InspectorName("The loot spawning time point (whether or not there's a loot), counting from being interacted")]
    [SerializeField] private float m_lootSpawnDelay = 0.5f;
    [InspectorName("The delay of the whole gameobject being destroyed, counting from the loot spawning time point")]
    [SerializeField] private float m_openedDestroyDelay = 3.5f;
    
    private Animator m_animator;
    
    [SerializeField] private AK.Wwise.Event m_openBoxSFX;
    [SerializeField] private bool m_useRegionLootConfig;
    [SerializeField, Min(0)] private int m_pickUpMasteryPoints;
    [InspectorName("Whether it is interactable with enemy being aggroed")]
    [SerializeField] private bool m_interactableWithEnemies = true;
    
    private ThreatSource m_playerThreatSource;
    private InteractableObject m_interactable;
    
    private void Start()
    {
        m_animator = GetComponentInChildren<Animator>();

        if (!m_interactableWithEnemies)
        {
            // The player lookup is deferred until a zone has loaded.
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, Listener);   
        }
    }

    private void Listener(Zone obj)
    {
        // One-shot listener: it removes itself so later zone loads do not subscribe to the threat
        // events again.
        EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, Listener);
        
        m_interactable = GetComponentInChildren<InteractableObject>();
        
        m_playerThreatSource = GameData.Instance.Player.GetComponentInChildren<ThreatSource>();
        m_playerThreatSource.onThreateningEvent += OnPlayerGainAggro;
        m_playerThreatSource.onNotThreateningEvent += OnPlayerLostAggro;

        // Sets the starting state: interactable only when the player currently has no threateneds.
        m_interactable.IsInteractable = m_playerThreatSource.Threateneds.Count == 0;
    }

    private void OnPlayerGainAggro()
    {
        m_interactable.IsInteractable = false;
    }
    
    private void OnPlayerLostAggro()
    {
        m_interactable.IsInteractable = true;
    }

    private void OnDestroy()
    {
        // If the listener never ran, there is no threat source, but the zone listener may still be
        // registered.
        if (m_playerThreatSource != null)
        {
            m_playerThreatSource.onThreateningEvent -= OnPlayerGainAggro;
            m_playerThreatSource.onNotThreateningEvent -= OnPlayerLostAggro;   
        }
        else if (!m_interactableWithEnemies)
        {
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, Listener);
        }
    }

    public void OpenLootbox()
    {
        // Sent at once, before any animation or delay.
        EventBus.Dispatch<LootSpawnerType>(LootEvents.LOOTBOX_OPENED, m_lootSpawnerType);
        
        StartCoroutine(PlayOpenLootBoxAnimation());
    }

    private IEnumerator PlayOpenLootBoxAnimation()
    {
        // The sound is posted only when an animator was found.
        if (m_animator)
        {
            m_animator.SetTrigger("Open");
            if (m_openBoxSFX != null)
            {
                m_openBoxSFX.Post(this.gameObject);
            }
        }

        // Started but not awaited, so the pre-spawn step runs alongside the spawn delay.
        StartCoroutine(PreLootSpawnProcess());

        yield return new WaitForSeconds(m_lootSpawnDelay);

        // Also not awaited; the destroy timer starts right away. With the defaults, loot spawns at
        // 0.5s and the object is destroyed at 4.0s, which stops any coroutine still running on it.
        StartCoroutine(PostLootSpawnProcess());

        yield return new WaitForSeconds(m_openedDestroyDelay);

        OnOpened?.Invoke();

        Destroy(gameObject);
    }

    /// <summary>
    /// For child only. This method is executed before function CalculateLootTable().
    /// </summary>
    protected virtual IEnumerator PreLootSpawnProcess()
    {
        // The base version does nothing and yields for one frame.
        yield return null;
    }

    /// <summary>
    /// For child only
    /// </summary>
    protected virtual IEnumerator PostLootSpawnProcess()
    {
        // Loot is spawned here, so an override must call this base method or CalculateLootTable
        // itself.
        CalculateLootTable();

        yield return null;
    }
}
