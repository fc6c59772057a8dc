/*
 * Persistent singleton that owns the top-level game state machine and the runtime inventory
 * storages. Awake builds both. Init rebuilds them, clearing first if they were already built, and
 * Deinit clears them. SwitchState records a return state, switches the machine, sets the HUD,
 * enables the target state's input maps and broadcasts a StateChange event. On zone events, it
 * forces Default before a zone loads, then switches to the zone's default state if the zone
 * declares one. Update ticks the machine only while initialised.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Input;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Oblelin.Game.UI;
using UnityEngine;

public class GameStateEvents
{
    /// <summary>
    /// Carries the before and after states. It is dispatched at the end of every SwitchState call
    /// that actually changes state.
    /// </summary>
    public static readonly EventBusEvent<GameStateChangeData> StateChange = new EventBusEvent<GameStateChangeData>();
}

public class GameStateManager : InitializableMonoSingleton<GameStateManager>
{
    private FiniteStateMachine<GameState, FiniteState> m_gameStateMachine;

    /// <summary>
    /// The machine is null between Clear and the next InitImpl, so reading this property in that
    /// window throws.
    /// </summary>
    public GameState CurrentGameState => m_gameStateMachine.CurrentState;
    public GameState PreviousState => m_lastState;

    /// <summary>
    /// Holds the configured ReturnState of the state last left, which need not be that state
    /// itself. PreviousState and Back both use it.
    /// </summary>
    private GameState m_lastState;
    /// <summary>
    /// Gates Update, and tells Init whether a Clear is needed before rebuilding.
    /// </summary>
    private bool m_inited = false;

    public static bool IsCurrent(GameState state) => Instance.CurrentGameState == state;

    /// <summary>
    /// SwitchState calls InputManager, so InputManager has to be set up first.
    /// </summary>
    public override IEnumerable<System.Type> Dependencies { get; } = new[] { typeof(InputManager) };

    #region Unity Functions
    protected override void OnAwake()
    {
        base.OnAwake();
        // Keeps the manager, with its state machine and storages, alive across scene loads.
        DontDestroyOnLoad(this);
        InitImpl();
    }

    /// <summary>
    /// Manually init for any post setup when <see cref="OnAwake"/>
    /// </summary>
    private void InitImpl()
    {
        // init state machine
        InitStateMachine();

        // Init InventorySystem
        InitInventorySystem();

        m_inited = true;
    }

    public override Task Init()
    {
        // Awake has already built everything, so Init first clears the old machine and then builds
        // new storages and a new machine.
        if (m_inited)
        {
            Clear();
        }
        InitImpl();
        return Task.CompletedTask;
    }

    public override Task Deinit()
    {
        Clear();
        return Task.CompletedTask;
    }

    public void Clear()
    {
        // Assumes the machine exists. After one Clear it stays null until InitImpl runs again.
        m_gameStateMachine.Clear();
        m_gameStateMachine = null;
        m_lastState = GameState.Normal;

        m_inited = false;
    }

    public void SwitchState(GameState state)
    {
        // Switching to the current state is a no-op: the input maps stay the same and no event is
        // sent.
        if (state == CurrentGameState)
            return;

        // Back() goes to the configured ReturnState of the state being left; the change event
        // tells the state left itself.
        GameState beforeState = m_gameStateMachine.CurrentState;
        // Example: leaving Combat sets this to Combat's configured ReturnState, and a later Back()
        // goes there.
        m_lastState = SingletonScriptableObject<GameConfiguration>.Instance.GetGameSettingByState(
            beforeState).ReturnState;
        m_gameStateMachine.SwitchState(state);

        var gameSetting = SingletonScriptableObject<GameConfiguration>.Instance.GetGameSettingByState(state);

        try
        {
            // Every target except Default gets the main HUD. Exceptions are logged and swallowed,
            // so the input maps are still set and the event is still sent.
            if (state != GameState.Default)
            {
                MonoSingleton<UIManager>.Instance.SetScreen<MainHUD>(TransitionType.HideInstant);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
        // The input maps come from the target state's setting, not from the state being left.
        InputManager.Instance.SetEnabledActionMaps(gameSetting.AllowedInputActionMaps);

        EventBus.Dispatch(GameStateEvents.StateChange,
            new GameStateChangeData() { BeforeState = beforeState, AfterState = state});
    }

    public void Back()
    {
        // Calling Back twice does not simply toggle, because each switch overwrites m_lastState
        // with the ReturnState of the state it leaves.
        SwitchState(m_lastState);
    }
    #endregion

    private void OnZoneLoaded(Zone zone)
    {
        // A zone without the component leaves the state unchanged, which after ResetState is
        // Default.
        if (zone.TryGetComponent<ZoneDefaultGameStateComponent>(out var component))
        {
            SwitchState(component.DefaultGameState);
        }
    }

    private void OnEnable()
    {
        // Subscribing in OnEnable means a disabled manager ignores zone events.
        EventBus.AddListener<Zone>(ZoneEvents.ON_ZONE_DATA_SYSTEM, OnZoneLoaded);
        EventBus.AddListener<(Zone, ZoneLoadingParameters)>(ZoneEvents.ON_BEFORE_ZONE_LOAD, ResetState);
    }
    
    private void OnDisable()
    {
        EventBus.RemoveListener<Zone>(ZoneEvents.ON_ZONE_DATA_SYSTEM, OnZoneLoaded);
        EventBus.RemoveListener<(Zone, ZoneLoadingParameters)>(ZoneEvents.ON_BEFORE_ZONE_LOAD, ResetState);
    }

    private void Update()
    {
        // Skips ticks between Deinit or Clear and the next Init, when the machine is null.
        if (!m_inited)
            return;
        
        m_gameStateMachine.OnUpdate(Time.deltaTime);
    }

    private void InitStateMachine()
    {
        // Default is the initial state, backed by its own NormalGameState instance. Normal is
        // registered below with a separate instance.
        m_gameStateMachine = new FiniteStateMachine<GameState, FiniteState>(GameState.Default, new NormalGameState());
        // Starting with Normal means a Back() before any switch goes to Normal.
        m_lastState = GameState.Normal;

        m_gameStateMachine.RegisterState(GameState.Normal, new NormalGameState());
        m_gameStateMachine.RegisterState(GameState.Combat, new CombatGameState());
        m_gameStateMachine.RegisterState(GameState.BasePlanning, new BasePlanningGameState());
    }

    private void InitInventorySystem()
    {
        // create inventory storages since storages are runtime created non-persistent objects
        IStorage warehouse = new CombinedStorage(ItemTypeMask.DefaultInventoryMask, StorageExtension.INFINITE_CAPACITY, 0);
        InventorySystem.Instance.AddStorage(StorageType.Warehouse, warehouse);

        IStorage shopInventory = new CombinedStorage(ItemTypeMask.SellItem);
        InventorySystem.Instance.AddStorage(StorageType.ShopInventory, shopInventory);
        
        InventorySystem.Instance.AddStorage(StorageType.Cantina, new StackBasedStorage(StorageExtension.INFINITE_CAPACITY, 0, false));
    }

    /// <summary>
    /// Force set back to <see cref="GameState.Default"/> when zone changed
    /// </summary>
    /// <param name="_"></param>
    private void ResetState((Zone, ZoneLoadingParameters) _)
    {
        // Forces Default before a zone loads. OnZoneLoaded may then move to the new zone's default
        // state.
        SwitchState(GameState.Default);
    }
}
