/*
 * Drives a dropped loot pickup from landing to collection. While it falls, it gets extra gravity
 * and probes for ground with a raycast. On landing it freezes its body, plays a landing sound and
 * spawns an effect chosen by item tier, whose particle count then ramps up. Once one second has
 * passed and a destination has been set, either by a Player or Drone entering its trigger or by a
 * call from outside, it flies to that destination. There it adds its item to the warehouse,
 * announces the pickup, runs its actions and destroys itself.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Item;
using Oblelin.Game.Loot;
using Oblelin.Game.Research;
using Oblelin.Game.Storage;
using UnityEngine;
using UnityEngine.VFX;

public class LootLogic : MonoBehaviour
{
    [SerializeField] private SphereCollider m_trigger;
    [SerializeField] private TriggerCallback m_triggerCallback;
    
    [SerializeField] private AK.Wwise.Event m_lootLandingSFX;
    [SerializeField] private AK.Wwise.Event m_flyingSFX;
    [SerializeField] private AK.Wwise.Event m_suckLootSFX;
    
    /// <summary>
    /// Base radius of the pickup trigger; the research range modifier is added to it.
    /// </summary>
    private const float DEFAULT_TRIGGER_SIZE = 4f;

    private ItemQuantity m_itemQuantity = ItemQuantity.Empty;

    /// <summary>
    /// Counts down from one second. Until it passes zero the loot cannot fly, even when a
    /// destination is already set.
    /// </summary>
    private float m_activationTime = MAX_ACTIVATION_TIME;
    private const float MAX_ACTIVATION_TIME = 1f;
    private bool m_isActive;

    /// <summary>
    /// Captured once, at activation. Every frame of the flight interpolates from this point, not
    /// from the current position.
    /// </summary>
    private Vector3 m_lerpStartPosition;
    private Transform m_destinationTarget;
    private float m_lerpProgress;
    /// <summary>
    /// Lerp progress gains this much per second, so the interpolation reaches the target after half
    /// a second.
    /// </summary>
    private const float LOOT_FLY_SPEED = 2f;
    private const float LOOT_COLLECT_DISTANCE = 0.1f;

    private VisualEffect m_visualEffect;
    /// <summary>
    /// Value sent to the effect's Spawn Count. It rises by 20 per grounded frame until it reaches
    /// 60, so it goes 20, 40, 60 over three frames.
    /// </summary>
    private int m_vfxSpawnCount;
    private const int VFX_SPAWN_COUNT_INCREASE = 20;
    private const int MAX_VFX_SPAWN_COUNT = 60;

    private List<ActionConfig> m_actionConfigs;

    [SerializeField] private Collider m_collider;
    private Rigidbody m_rigidbody;
    private float m_distanceToGround;
    private const float SMALL_OFFSET = 0.25f;
    private const float GRAVITY_MULTIPLIER = 3f;
    private LayerMask m_layerMask;
    private bool m_grounded;

    private void Awake()
    {
        // Subscribed here and removed in OnDestroy, so the handler is detached when this object
        // goes away.
        m_triggerCallback.OnEnter += TriggerCallbackOnEnter;
        if (m_collider == null)
        {
            m_collider = GetComponent<Collider>();
        }
    }

    private void OnDestroy()
    {
        m_triggerCallback.OnEnter -= TriggerCallbackOnEnter;
    }

    private void OnEnable()
    {
        // Runs on every enable, so the radius reflects the research modifier at that moment.
        ScaleTriggerCollider();
    }

    private void Start()
    {
        m_rigidbody = GetComponent<Rigidbody>();
        // Half the collider's height, used as the length the ground ray must cover below the
        // pivot.
        m_distanceToGround = GetComponent<Collider>().bounds.extents.y;
        // Only the Default and Terrain layers count as ground.
        m_layerMask = LayerMask.GetMask("Default", "Terrain");
    }

    public void SetItemQuantity(ItemQuantity itemQuantity)
    {
        // If this is never called, the quantity stays Empty and collection adds nothing to
        // storage.
        m_itemQuantity = itemQuantity;
    }

    public void SetActions(List<ActionConfig> actionConfigs)
    {
        // These actions run through ActionSystem when the loot is collected.
        m_actionConfigs = actionConfigs;
    }

    private void SpawnLootVFX(ItemConfig itemConfig)
    {
        // Tiers map to the index one lower: tier 1 uses entry 0 and tier 3 uses entry 2; tier 0 or
        // below also uses entry 0.
        int tier = Mathf.Max(0, itemConfig.Tier - 1);
        // When the list has no entry for the tier, no effect is created and m_visualEffect stays
        // null.
        if (SingletonScriptableObject<LootSystemConfiguration>.Instance.LootEffects.Count > tier)
        {
            var lootVFX =
                Instantiate(SingletonScriptableObject<LootSystemConfiguration>.Instance.LootEffects[tier], transform);
            m_visualEffect = lootVFX.GetComponent<VisualEffect>();
            // The effect starts with zero particles; Update raises the count once the loot is
            // grounded.
            m_visualEffect.SetFloat("Spawn Count", 0f);
        }
    }
    
    private void GroundedCheck()
    {
        // The ray starts a quarter unit above the pivot and reaches the half-height plus that
        // quarter unit, so a hit means ground lies within the collider's lower extent.
        bool hasHit = Physics.Raycast(transform.position + new Vector3(0, SMALL_OFFSET, 0),
            -Vector3.up, out RaycastHit hit, m_distanceToGround + SMALL_OFFSET, m_layerMask);
        if (hasHit)
        {
            m_grounded = true;
        }
        else
        {
            m_grounded = false;
        }
    }

    private void FixedUpdate()
    {
        if (!m_rigidbody.isKinematic)
        {
            // Extra force of three times gravity, applied only while physics drives the body; once
            // the loot has landed the body is kinematic and this stops.
            m_rigidbody.AddForce(Physics.gravity * GRAVITY_MULTIPLIER);
        }
    }

    private void SetKinematic()
    {
        // Freezes the body and turns the collider into a trigger, so landed loot no longer
        // collides physically.
        m_rigidbody.isKinematic = true;
        m_collider.isTrigger = true;
    }

    private void Update()
    {
        // Ground is probed only while the loot is moving down, so loot still rising from its
        // launch never registers as grounded.
        if (m_rigidbody.velocity.y < 0f)
        {
            GroundedCheck();
        }

        m_activationTime -= Time.deltaTime;

        // Activation happens once, and the flight's start point is fixed at that moment.
        if (m_activationTime < 0f && !m_isActive)
        {
            m_lerpStartPosition = transform.position;
            m_isActive = true;
        }
        
        // Once an effect exists, this landing block no longer runs.
        if (m_grounded && m_visualEffect == null)
        {
            SpawnLootVFX(m_itemQuantity.Config);
            m_lootLandingSFX.Post(gameObject);
            SetKinematic();
        }

        if (m_destinationTarget != null && m_isActive && m_visualEffect != null)
        {
            // The effect is unparented so it stays in place and keeps playing out while the loot
            // flies off; it is destroyed separately at collection.
            m_visualEffect.transform.parent = null;
            m_visualEffect.Stop();
        }
        else if (m_grounded && m_visualEffect != null && m_vfxSpawnCount < MAX_VFX_SPAWN_COUNT)
        {
            m_vfxSpawnCount += VFX_SPAWN_COUNT_INCREASE;
            m_visualEffect.SetFloat("Spawn Count", m_vfxSpawnCount);
        }

        if (m_destinationTarget != null && m_isActive)
        {
            // Vector3.Lerp clamps progress at 1, so after half a second the loot sits on the
            // target every frame, even if the target moves.
            m_lerpProgress += Time.deltaTime * LOOT_FLY_SPEED;
            transform.position = Vector3.Lerp(m_lerpStartPosition, m_destinationTarget.position, m_lerpProgress);

            if (Vector3.Distance(transform.position, m_destinationTarget.position) <
                LOOT_COLLECT_DISTANCE)
            {
                IStorage iStorage = Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse);

                // Adding to storage needs a warehouse and a non-empty quantity, but the event,
                // actions and sound fire either way.
                if (iStorage != null && m_itemQuantity != ItemQuantity.Empty)
                {
                    iStorage.Add(m_itemQuantity);
                }
                
                EventBus.Dispatch(LootEvents.LOOT_COLLECTED, m_itemQuantity);
                ActionSystem.ExecuteActionConfigs(gameObject.name, m_actionConfigs);
                m_suckLootSFX.Post(m_destinationTarget.gameObject);

                // The effect is no longer a child of the loot, so it has to be destroyed on its
                // own.
                if (m_visualEffect)
                {
                    Destroy(m_visualEffect.gameObject);
                }
                
                Destroy(gameObject);
            }
        }
    }
    
    private void TriggerCallbackOnEnter(Collider other)
    {
        // Only colliders tagged Player or Drone pull the loot; the flight still waits for
        // activation.
        if (other.tag.Equals("Player") || other.tag.Equals("Drone"))
        {
            SetLootDestinationTarget();
        }
    }

    /// <summary>
    /// Public so spawners can send chest and sparkle loot straight to the destination. A repeat
    /// call assigns the same target and posts the flying sound again.
    /// </summary>
    public void SetLootDestinationTarget()
    {
        m_destinationTarget = Singleton<GameData>.Instance.LootDestinationTarget;
        m_flyingSFX.Post(gameObject);
    }

    private void ScaleTriggerCollider()
    {
        // The radius is the base plus the research modifier; for example, 4 + 2 gives 6.
        float modifier = ResearchEffectGetter<LootSuckyRangeModifierComponent>.GetModifier();
        float radius = DEFAULT_TRIGGER_SIZE + modifier;
        m_trigger.radius = radius;
    }
}
