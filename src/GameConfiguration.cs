/*
 * Single editor-authored asset that gathers the game's global settings and references and exposes
 * each through a read-only accessor. These include the start and basecamp zones, scenes, world
 * map, calendar, player config, per-game-state settings, default weapon, facility configs, audio
 * listener prefab and camera speed. Zones are kept as database ConfigIds rather than object
 * references. GameData compares these ids against the zone being loaded to detect the basecamp
 * unlock and the move from the start zone.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Rendering;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Calendar;
using Oblelin.Game.Character;
using Oblelin.Game.Item;
using Oblelin.Game.WorldMap;
using UnityEngine;
using UnityEngine.AddressableAssets;
using System.Collections.Generic;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.Building.Cantina;
using Game.General.Scripts;
using Game.General.Scripts.Building.CloningFacility;
using I2.Loc;

[CreateAssetMenu(menuName = "Oblelin/Game Configuration")]
public class GameConfiguration : SingletonScriptableObject<GameConfiguration>
{
    /// <summary>
    /// The DatabaseId attribute tags these ids with the Zone object type. m_scanningTowerConfig
    /// below carries the attribute without a type.
    /// </summary>
    [DatabaseId(ObjectType = typeof(Zone))]
    [SerializeField] ConfigId m_startZone;
    [DatabaseId(ObjectType = typeof(Zone))]
    [SerializeField] ConfigId m_basecampZone;
    [SerializeField] AssetReference m_configScene;
    [SerializeField] AssetReference m_titleScene;
    [SerializeField] Layer m_interactionLayer;
    [SerializeField] WorldMapConfig m_worldMap;
    [SerializeField] CalendarConfig m_calendar;
    [SerializeField] PlayerEntityConfig m_playerConfig;
    [SerializeField] Dictionary<GameState, GameStateSetting> m_gameStateSettings;
    [SerializeField] EquipmentItemConfig m_defaultWeapon;
    [SerializeField] HappinessBonusConfig m_happinessBonusConfig;
    /// <summary>
    /// Ten is only the initial value for newly created assets; once the serialized asset holds a
    /// value, that value is used.
    /// </summary>
    [SerializeField] float m_cameraSpeed = 10f;
    [DatabaseId]
    [SerializeField] ConfigId m_scanningTowerConfig;
    [SerializeField] LocalizedString m_defaultPlayerName;
    [SerializeField] AkAudioListener m_listenerPrefab;
    [SerializeField] CloningFacilityConfig m_cloningFacilityConfig;
    [SerializeField] CantinaProductionConfig m_cantinaProductionPrototype;
    [SerializeField] PurchaseOrderFacilityConfig m_purchaseOrderFacilityConfig;
    [SerializeField] RedeployPodLogic m_redeployPod;
    
    public ConfigId StartZone => m_startZone;
    public ConfigId BasecampZone => m_basecampZone;
    public AssetReference ConfigScene => m_configScene;
    public AssetReference TitleScene => m_titleScene;
    public Layer InteractionLayer => m_interactionLayer;
    public WorldMapConfig WorldMap => m_worldMap;
    public CalendarConfig Calendar => m_calendar;
    [SerializeField]
    public PlayerEntityConfig PlayerConfig => m_playerConfig;
    /// <summary>
    /// Indexes the dictionary directly, so a state with no entry throws KeyNotFoundException rather
    /// than returning a default.
    /// </summary>
    public GameStateSetting GetGameSettingByState(GameState state) => m_gameStateSettings[state];
    public EquipmentItemConfig DefaultWeapon => m_defaultWeapon;
    [SerializeField]
    public HappinessBonusConfig HappinessBonusConfig => m_happinessBonusConfig;
    public float CameraSpeed => m_cameraSpeed;
    public ConfigId ScanningTowerConfigId => m_scanningTowerConfig;
    public LocalizedString DefaultPlayerName => m_defaultPlayerName;
    public AkAudioListener ListenerPrefab => m_listenerPrefab;
    public CloningFacilityConfig CloningFacilityConfig => m_cloningFacilityConfig;
    public CantinaProductionConfig CantinaProductionPrototype => m_cantinaProductionPrototype;
    public PurchaseOrderFacilityConfig PurchaseOrderFacilityConfig => m_purchaseOrderFacilityConfig;
    public RedeployPodLogic RedeployPod => m_redeployPod;
}
