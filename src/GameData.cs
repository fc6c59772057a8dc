/*
 * Session-wide singleton that holds persistent progress: killed targets, unlocked configs,
 * features and consoles, converted resources, executed event actions and the basecamp unlock. It
 * also holds runtime references to the player object, player entity, drone and loot target. Init
 * sets up the persistent store, creates the mission and weather state, and subscribes to creature,
 * building, production, feature and zone events whose handlers write progress into the persistent
 * data. Deinit clears and disposes all of this and unsubscribes the same handlers, so it must
 * follow a successful Init. Player lookups query the ECS world on demand and cache what they find.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.AI;
using Oblelin.Game.Building;
using Oblelin.Game.General;
using Oblelin.Game.SaveLoad;
using Unity.Entities;
using Oblelin.Game.Production;
using UnityEngine;
using Oblelin.Game;
using Oblelin.Game.Building.Interactions;

[InitializableSingleton]
public class GameData : Singleton<GameData>, IInitializable
{
    PersistentData<PersistentGameData> m_persistentData = new PersistentData<PersistentGameData>();
    GameObject m_player;
    Texture2D m_playerPortrait;
    /// <summary>
    /// Cached player entity, refreshed by TryGetPlayer and by the PlayerEntity getter.
    /// </summary>
    Entity m_playerEntity = Entity.Null;
    Transform m_lootDestinationTarget;

    public PersistentGameData PersistentData
    {
        get { return m_persistentData.Data; }
        set { m_persistentData.Data = value; }
    }

    public Texture2D PlayerPortrait
    {
        get { return m_playerPortrait; }
        set { m_playerPortrait = value; }
    }

    public bool BaseCampUnlocked
    {
        get { return m_persistentData.Data.BaseCampUnlocked; }
        set { m_persistentData.Data.BaseCampUnlocked = value; }
    }

    public GameObject Player
    {
        get
        {
            // A missing player is logged as an error but not thrown, so callers still receive
            // null.
            if (!TryGetPlayer(out GameObject player))
            {
                Debug.LogError("Trying to access the player before it was instantiated");
            }
            
            return player;
        }
    }

    public Entity PlayerEntity
    {
        get
        {
            // Re-queries whenever the cached entity no longer exists, for example after it was
            // destroyed. FindPlayerEntity throws if there is not exactly one player.
            if (!ECS.Exists(m_playerEntity))
            {
                m_playerEntity = FindPlayerEntity();
            }
            
            return m_playerEntity;
        }
    }

    public void AddConvertedResource(UniqueId id) => m_persistentData.Data.ConvertedResources.Add(id);
    public bool IsConverted(UniqueId id) => m_persistentData.Data.ConvertedResources.Contains(id);
    /// <summary>
    /// Keys the map on the cached m_playerEntity field, not the PlayerEntity property. It performs
    /// no lookup of its own and relies on an earlier TryGetPlayer or PlayerEntity call having set
    /// the field.
    /// </summary>
    public Game.Drone.DroneLogic Drone => General.DataStructures.Map<Entity, Game.Drone.DroneLogic>.Get(m_playerEntity);
    
    public Transform LootDestinationTarget
    {
        get
        {
            // Unity's null check also treats a destroyed Transform as null, so a lost target falls
            // back to the drone's transform.
            if (m_lootDestinationTarget == null)
            {
                SetDroneLootDestinationTarget();
            }
            return m_lootDestinationTarget;
        }
        set
        {
            m_lootDestinationTarget = value;
        }
    }
    public bool ShowPopOutTutorial { get; set; } = true;

    public bool IsShowDebugStatus { get; set; }

    public void SetDroneLootDestinationTarget() => LootDestinationTarget = Drone.transform;

    public bool HasTargetBeenKilled(UniqueId id) => PersistentData.KilledTargets.Contains(id);
    public bool IsFeatureUnlocked( GameFeature feature) => PersistentData.UnlockedFeatures.Contains(feature);
    public bool IsConsoleTypeUnlocked( BuildingConsoleType feature) => PersistentData.UnlockedConsoles.Contains(feature);

    public Oblelin.Game.Combat.Missions.MissionState MissionState { get; private set; }
    /// <summary>
    /// True only while a mission state exists and has an active mission.
    /// </summary>
    public bool IsInMission => MissionState?.ActiveMission != null;
    public SceneWeatherController SceneWeather { get; private set; }
    public bool FirstZoneLoadAfterFinishMission0 { get; private set; } 

    //Dependencies is a place where you can define dependencies between singleton types, that are defined by this script.
    //If you create two Singletons that need to Init before this Singleton and are in an arbitrary order, you can create 
    //An IEnumerable here of Types. The framework will Inspect the types before calling init and make sure the dependent classes
    //are constructed before your Singleton
    public IEnumerable<Type> Dependencies => null; 

    public Task Init()
    {
        m_persistentData.Setup(true);
        MissionState = new Oblelin.Game.Combat.Missions.MissionState();
        SceneWeather = new SceneWeatherController();
        EventBus.AddListener<AICharacterDeathData>(CreatureEvents.DEATH, OnCreatureDeath);
        EventBus.AddListener<BuildingConfig>(BuildingEvents.BUILDING_UNLOCKED, OnBuildingUnlocked);
        EventBus.AddListener<ProductionConfig>(ProductionEvents.PRODUCTION_UNLOCKED, OnProductionUnlocked);
        EventBus.AddListener<GameFeature>(GameEvents.UNLOCK_GAME_FEATURE, UnlockGameFeature);
        EventBus.AddListener<(Zone, ZoneLoadingParameters)>(ZoneEvents.ON_BEFORE_ZONE_LOAD, OnBeforeZoneLoad);

        // Dispatched after the listeners and state objects exist, so handlers of this event can
        // already read MissionState and SceneWeather.
        EventBus.Dispatch(GameEvents.GAME_DATA_INITIALIZED);
        return Task.CompletedTask;
    }

    public Task Deinit()
    {
        m_persistentData.Clear();
        m_player = null;
        m_playerEntity = Entity.Null;
        // These Dispose calls assume Init created the objects. Calling Deinit without a prior Init
        // would throw NullReferenceException.
        MissionState.Dispose();
        MissionState = null;
        SceneWeather.Dispose();
        SceneWeather = null;

        // The portrait texture is destroyed here, so any Texture2D assigned to PlayerPortrait is
        // owned by this singleton.
        UnityEngine.Object.Destroy(m_playerPortrait);
        EventBus.RemoveListener<AICharacterDeathData>(CreatureEvents.DEATH, OnCreatureDeath);
        EventBus.RemoveListener<BuildingConfig>(BuildingEvents.BUILDING_UNLOCKED, OnBuildingUnlocked);
        EventBus.RemoveListener<ProductionConfig>(ProductionEvents.PRODUCTION_UNLOCKED, OnProductionUnlocked);
        EventBus.RemoveListener<GameFeature>(GameEvents.UNLOCK_GAME_FEATURE, UnlockGameFeature);
        EventBus.RemoveListener<(Zone, ZoneLoadingParameters)>(ZoneEvents.ON_BEFORE_ZONE_LOAD, OnBeforeZoneLoad);
        return Task.CompletedTask;
    }

    public bool TryGetPlayer(out GameObject player)
    {
        // Queries only when nothing is cached and an ECS world exists; a destroyed GameObject also
        // compares equal to null here. Otherwise the cached reference is returned as is.
        if (m_player == null && ECS.WorldExists)
        {
            var query = ECS.EntityManager.CreateEntityQuery(new ComponentType[]
            {
                ComponentType.ReadOnly<Oblelin.Game.Character.PlayerCharacterComponent>(),
                ComponentType.ReadOnly<Oblelin.Engine.GeneralECS.Common.UnityInstanceComponent>()
            });

            using (query)
            {
                // GetSingleton requires exactly one match, so two entities carrying both
                // components would throw even though this count check passes.
                if (query.CalculateEntityCount() != 0)
                {
                    m_player = query.GetSingleton<Oblelin.Engine.GeneralECS.Common.UnityInstanceComponent>().Instance;
                    // Also refreshes the cached player entity as a side effect.
                    m_playerEntity = query.GetSingletonEntity();
                }
            }
        }

        player = m_player;
        return m_player != null;
    }

    public Entity FindPlayerEntity()
    {
        var query = ECS.EntityManager.CreateEntityQuery(new ComponentType[]
            {
                ComponentType.ReadOnly<Oblelin.Game.Character.PlayerCharacterComponent>()
            });

        using (query)
        {
            // Unlike TryGetPlayer, only the player component is required here. Zero or several
            // matches end in the exception below.
            if (query.CalculateEntityCount() == 1)
            {
                return query.GetSingletonEntity();
            }
            throw new Exception("Could not find player entity");
        }
    }

    void OnCreatureDeath(AICharacterDeathData creatureDeathData) => PersistentData.KilledTargets.Add(creatureDeathData.ID);
    /// <summary>
    /// Building and production unlocks share one UnlockConfigs collection, which IsUnlocked queries
    /// for either kind of id.
    /// </summary>
    void OnBuildingUnlocked(BuildingConfig buildingConfig) => PersistentData.UnlockConfigs.Add(buildingConfig.Id);
    void OnProductionUnlocked(ProductionConfig productionConfig) => PersistentData.UnlockConfigs.Add(productionConfig.Id);
    public bool IsUnlocked(ConfigId configId) => PersistentData.UnlockConfigs.Contains(configId);
    public void OnEventActionExecuted(ConfigId configId) => PersistentData.ExecutedEventActionConfigs.Add(configId);
    public bool IsEventActionExecuted(ConfigId configId) => PersistentData.ExecutedEventActionConfigs.Contains(configId);
    void UnlockGameFeature(GameFeature feature) => PersistentData.UnlockedFeatures.Add(feature);
    public void UnlockConsoleType(BuildingConsoleType type)
    {
        PersistentData.UnlockedConsoles.Add(type);
        // The console is recorded before the dispatch, so listeners already see
        // IsConsoleTypeUnlocked return true.
        EventBus.Dispatch(GameEvents.UNLOCK_CONSOLE_TYPE, type);
    }
    /// <summary>
    /// Set true only when moving from the start zone to basecamp, and reset to false on every other
    /// zone load. The base camp is unlocked once it loads, so saves return there from then on.
    /// </summary>
    void OnBeforeZoneLoad((Zone zoneToLoad, ZoneLoadingParameters loadingParameters) tuple)
    {
        // OR-assignment makes the flag sticky: loading the basecamp sets it, and loading any other
        // zone never clears it.
        BaseCampUnlocked |= tuple.zoneToLoad.Id == GameConfiguration.Instance.BasecampZone;
        // For example, if the current zone is the start zone and the basecamp is loading, the flag
        // becomes true. A basecamp-to-basecamp load, or a first load with no current zone, sets it
        // to false.
        if (tuple.zoneToLoad.Id == GameConfiguration.Instance.BasecampZone && ZoneManager.Instance.CurrentZone != null && ZoneManager.Instance.CurrentZone.Id == GameConfiguration.Instance.StartZone)
        {
            FirstZoneLoadAfterFinishMission0 = true;
            return;
        }
        FirstZoneLoadAfterFinishMission0 = false;
    }
}
