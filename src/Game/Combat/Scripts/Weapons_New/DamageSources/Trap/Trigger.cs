/*
 * Runs a pooled trap or trigger driven by two NGraph processors, one built from entry node 0 and
 * one from entry node 1. OnEnable builds the processors and initializes the three serialized
 * action lists. Update then ticks both processors each frame, and the graph calls back into the
 * NMethod members to check the condition and run action lists as coroutines. Release only sets a
 * flag; the real teardown happens after the next processor tick, where Destroy resets the state to
 * its serialized defaults, the object is deactivated and ReleaseEvent is raised. With the ZONE
 * level type, damage handlers get a level clamped to the current zone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.AI;
using Oblelin.Game.Item;
using Oblelin.Game.WorldMap;
using Engine.NGraph.Runtime;
using Engine.NGraph.Runtime.Nodes.Base;
using Game.Character.Scripts.Level;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
  [NSubject]
  public class Trigger : MonoBehaviour, IDamageSource, IOwner, IReleasable<Trigger>
  {
    [SerializeField]
    private NGraphConfig m_config;

    /// <summary>
    /// This value is overwritten by the zone-derived level when m_levelDataType is ZONE.
    /// </summary>
    [SerializeField]
    [Min(1)]
    private int m_level = 1;

    [SerializeField]
    private ItemRarity m_rarity = ItemRarity.Common;

    [SerializeReference]
    private ITriggerCondition m_triggerCondition = new OrTriggerCondition();

    /// <summary>
    /// These actions run in order when the graph calls ExecuteAction.
    /// </summary>
    [SerializeReference]
    private ITriggerAction[] m_triggerActions = new ITriggerAction[0];

    /// <summary>
    /// These actions run once, one frame after enabling, through DelayedExecuteAction.
    /// </summary>
    [SerializeReference]
    private ITriggerAction[] m_triggerStartActions = new ITriggerAction[0];

    /// <summary>
    /// These actions run when the graph calls ExecuteUpdateAction. Their count also decides
    /// CheckUpdate.
    /// </summary>
    [SerializeReference]
    private ITriggerAction[] m_triggerUpdateActions = new ITriggerAction[0];

    [SerializeField]
    private LayerMask m_layerMask;

    [SerializeField]
    private TargetBitMask m_targetMask;

    [SerializeField]
    private LevelDataType m_levelDataType;

    /// <summary>
    /// The processor fields double as the lifecycle state: both are set in OnEnable and cleared in
    /// Destroy.
    /// </summary>
    private NProcessor m_updateProcessor;
    private NProcessor m_actionProcessor;

    /// <summary>
    /// Set by Release and consumed in Process, so a release requested during a graph tick takes
    /// effect at the end of that tick.
    /// </summary>
    private bool m_isReleasing;

    private Func<DamageHandler> m_getDamageHandler;

    public MapNullable<BaseCharacterLogic> Owner { get; set; }

    public LayerMask LayerMask { get; set; }

    public TargetBitMask TargetMask { get; set; }

    public HashSet<int> Flags { get; } = new HashSet<int>();

    /// <summary>
    /// This is true when either processor is missing, which lets OnEnable skip a second build and
    /// Destroy skip a second teardown.
    /// </summary>
    private bool IsDestroyed => !m_actionProcessor || !m_updateProcessor;

    public Func<DamageHandler> GetDamageHandler
    {
      get => m_getDamageHandler;
      // The setter wraps the supplied factory instead of storing it, so every handler it produces
      // gets the trigger's level and rarity under ZONE. The getter returns that wrapper.
      set
      {
        m_getDamageHandler = () =>
        {
          var damageHandler = value();

          switch (m_levelDataType)
          {
            case LevelDataType.NONE:
              break;

            case LevelDataType.ZONE:
            {
              damageHandler.ApplyLevelRarity(m_level, m_rarity);
              break;
            }
          }

          return damageHandler;
        };
      }
    }

    public event Action<Trigger> ReleaseEvent;

    /// <summary>
    /// The default factory is assigned through the setter, so it is wrapped too. The zone listener
    /// added here is removed in OnDestroy.
    /// </summary>
    private void Awake()
    {
      GetDamageHandler = GetDefaultDamageHandler;
      LayerMask = m_layerMask;
      TargetMask = m_targetMask;
      EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
    }

    private void OnZoneLoaded(Zone zone)
    {
      UpdateLevel();
    }

    /// <summary>
    /// An owner supplies its own handler. Otherwise the shared static DAMAGE_HANDLER is used
    /// through its Copy method.
    /// </summary>
    private DamageHandler GetDefaultDamageHandler()
    {
      if (!Owner.IsNull())
      {
        return Owner.Value.GetDamageHandler();
      }

      return DAMAGE_HANDLER.Copy();
    }

    private int GetLevelFromZone()
    {
      Zone currentZone = Singleton<ZoneManager>.Instance.CurrentZone;

      ZoneRegionComponent zoneRegionComponent;

      // Returns level 1 when no zone is loaded or the zone has no region component.
      if (currentZone == null || !currentZone.TryGetComponent(out zoneRegionComponent))
      {
        return 1;
      }

      ZoneConfig zoneConfig = zoneRegionComponent.ZoneConfig;
      BaseLevelData logic = Singleton<GameData>.Instance.PlayerEntity.GetObject<BaseLevelData>();

      // The player's level is clamped to the zone's range; for example, a level 12 player in a
      // zone with range 5–10 gives 10.
      return Mathf.Clamp(logic.Level, zoneConfig.MinPlayerLevel, zoneConfig.MaxPlayerLevel);
    }

    private void OnEnable()
    {
      if (!IsDestroyed)
      {
        return;
      }

      // Entry node 0 drives the action graph and entry node 1 drives the update graph, so the
      // config must define at least two entry nodes.
      m_actionProcessor = ObjectPool<NProcessor>.Pop().Init(m_config.EntryNodes[0], m_config);
      m_updateProcessor = ObjectPool<NProcessor>.Pop().Init(m_config.EntryNodes[1], m_config);

      NTarget.Add(m_actionProcessor, this);
      NTarget.Add(m_updateProcessor, this);

      InitActions(m_triggerActions);
      InitActions(m_triggerUpdateActions);
      InitActions(m_triggerStartActions);

      // The start actions are delayed one frame by the coroutine's first yield.
      StartCoroutine(DelayedExecuteAction(m_triggerStartActions));

      UpdateLevel();
      // GetDamageHandler is invoked here, so an owner and factory assigned before activation, as
      // TriggerExecutor.Execute does, are reflected in the reported WeaponType.
      EventBus.Dispatch(DamageSourceEvent.CREATED_EVENT,
        new DamageSourceCreatedEventArgs
        {
          WeaponType = GetDamageHandler().WeaponType,
          DamageSource = this
        }
      );
    }

    private void OnDisable()
    {
      EventBus.Dispatch(DamageSourceEvent.DESTROYED_EVENT,
        new DamageSourceDestroyedEventArgs
        {
          DamageSource = this
        }
      );
    }

    private void UpdateLevel()
    {
      if (m_levelDataType != LevelDataType.ZONE)
      {
        return;
      }

      m_level = GetLevelFromZone();
    }

    private void InitActions(ITriggerAction[] actions)
    {
      for (int i = 0; i < actions.Length; i++)
      {
        actions[i].Init(this);
      }
    }

    private void DestroyActions(ITriggerAction[] actions)
    {
      for (int i = 0; i < actions.Length; i++)
      {
        actions[i].Destroy(this);
      }
    }

    /// <summary>
    /// The pending release flag is cleared before the IsDestroyed check, so a release requested on
    /// an already torn-down trigger is dropped.
    /// </summary>
    private void Destroy()
    {
      m_isReleasing = false;

      if (IsDestroyed)
      {
        return;
      }

      // These lines restore every per-spawn setting to its serialized default, so a pooled
      // instance starts clean on its next activation.
      Flags.Clear();
      LayerMask = m_layerMask;
      TargetMask = m_targetMask;
      Owner = default;
      GetDamageHandler = GetDefaultDamageHandler;

      // Processors are unregistered from NTarget before they go back to the pool, and the fields
      // are nulled so that IsDestroyed becomes true.
      NTarget.Remove(m_actionProcessor, this);
      NTarget.Remove(m_updateProcessor, this);

      NProcessorPool.DestroyPush(m_actionProcessor);
      NProcessorPool.DestroyPush(m_updateProcessor);

      m_actionProcessor = null;
      m_updateProcessor = null;

      DestroyActions(m_triggerActions);
      DestroyActions(m_triggerUpdateActions);
      DestroyActions(m_triggerStartActions);
    }

    private void OnDestroy()
    {
      Destroy();

      EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
    }

    public void Release()
    {
      m_isReleasing = true;
    }

    /// <summary>
    /// Teardown happens before deactivation, and the pool's ReleaseEvent handlers run last, on an
    /// already inactive object.
    /// </summary>
    private void ReleaseImmediate()
    {
      Destroy();
      gameObject.SetActive(false);

      ReleaseEvent?.Invoke(this);
    }

    /// <summary>
    /// Returns false when the tick ended in a release, so the caller does not touch the processors
    /// again.
    /// </summary>
    private bool Process(NProcessor processor)
    {
      processor.Process();

      if (m_isReleasing)
      {
        ReleaseImmediate();

        return false;
      }

      return true;
    }

    /// <summary>
    /// The update processor is skipped for the frame if the action processor's tick released the
    /// trigger.
    /// </summary>
    private void Update()
    {
      if (!Process(m_actionProcessor))
      {
        return;
      }

      Process(m_updateProcessor);
    }

    /// <summary>
    /// Each action runs to completion before the next starts: Begin once, then Run once per frame
    /// until it returns false, then End.
    /// </summary>
    private IEnumerator DelayedExecuteAction(ITriggerAction[] actions)
    {
      yield return null;

      for (int i = 0; i < actions.Length; i++)
      {
        var action = actions[i];
        action.Begin(this);

        while (action.Run(this))
        {
          yield return null;
        }

        action.End(this);
      }
    }

    private IEnumerator ExecuteAction(ITriggerAction[] actions)
    {
      for (int i = 0; i < actions.Length; i++)
      {
        var action = actions[i];
        action.Begin(this);

        while (action.Run(this))
        {
          yield return null;
        }

        action.End(this);
      }
    }

    [NMethod]
    public IEnumerator ExecuteAction()
    {
      return ExecuteAction(m_triggerActions);
    }

    [NMethod]
    public IEnumerator ExecuteUpdateAction()
    {
      return ExecuteAction(m_triggerUpdateActions);
    }

    /// <summary>
    /// Resets the condition before every check, so each graph query is evaluated from a fresh
    /// state.
    /// </summary>
    [NMethod]
    public bool CheckCondition()
    {
      m_triggerCondition.Reset();

      return m_triggerCondition.Check(this);
    }

    [NMethod]
    public bool CheckUpdate()
    {
      return m_triggerUpdateActions.Length > 0;
    }

    private static readonly DamageHandler DAMAGE_HANDLER = new DamageHandler();

    [Serializable]
    private enum LevelDataType
    {
      NONE,
      ZONE
    }
  }
}
