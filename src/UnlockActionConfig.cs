/*
 * Config action that unlocks one kind of game content, chosen by m_unlockActionType, with a
 * separate serialized field for each kind. ExecuteAction applies the unlock either by dispatching
 * an event on the bus or by calling WorldMapData or GameData directly. GetUnlockData returns the
 * matching field as an object for saving, and GetDescription builds editor text from the same
 * field.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game;
using Oblelin.Game.Building;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.Production;
using Oblelin.Game.WorldMap;
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "UnlockActionConfig", menuName = "Oblelin/Config/Actions/UnlockActionConfig")]
public class UnlockActionConfig : ActionConfig
{
    [SerializeField]
    private UnlockActionType m_unlockActionType;

    [SerializeField]
    private BuildingConfig m_buildingConfig;

    [SerializeField]
    private ProductionConfig m_productionConfig;

    /// <summary>
    /// A UI tag chosen in the inspector through the UITag attribute. GetUnlockData returns it and
    /// GetDescription shows it.
    /// </summary>
    [SerializeField]
    [UITag()]
    private string m_uiTag;

    [SerializeField]
    private PointOfInterestConfig m_pointOfInterestConfig;

    [SerializeField]
    private GameFeature m_gameFeature;

    [SerializeField]
    private ZoneConfig m_zoneConfig;

    [SerializeField]
    private ContinentConfig m_continentConfig;

    [SerializeField]
    private BuildingConsoleType m_buildingConsoleType;

    /// <summary>
    /// Mask of point-of-interest types. For UnlockPOITypes it is passed together with
    /// m_unlockMissionTypeMask and m_poiRegionConfig.
    /// </summary>
    [SerializeField]
    private PointOfInterestTypeMask m_unlockPOIMask;

    /// <summary>
    /// Tier value returned as unlock data for UnlockResearch.
    /// </summary>
    [SerializeField]
    private int m_tier;

    [SerializeField]
    private MissionTypeMask m_unlockMissionTypeMask;

    [InspectorName("Region Config for Unlock POI type"), Tooltip("leave None to unlock in all regions")]
    [SerializeField]
    private ZoneConfig m_poiRegionConfig;

    private bool m_containsMissionType => m_unlockPOIMask.Contains(PointOfInterestType.Mission);

    public UnlockActionType UnlockType => m_unlockActionType;

    public PointOfInterestConfig PoiConfig => m_pointOfInterestConfig;

    /// <summary>
    /// Save the data from this config and pass it as a save file
    /// </summary>
    public object GetUnlockData()
    {
        // Value-type fields such as the POI mask and m_tier are boxed when returned as object.
        // UnlockMerchantShips and any unlisted type fall through to default and return null.
        switch (m_unlockActionType)
        {
            case UnlockActionType.UnlockBuilding:
                return m_buildingConfig;
            case UnlockActionType.UnlockProduction:
                return m_productionConfig;
            case UnlockActionType.UnlockGameFeature:
                return m_gameFeature;
            case UnlockActionType.UnlockWorldMapZone:
                return m_zoneConfig;
            case UnlockActionType.UnlockBuildingConsoleType:
                return m_buildingConsoleType;
            case UnlockActionType.UnlockPOITypes:
                return m_unlockPOIMask;
            case UnlockActionType.UnlockUIObject:
                return m_uiTag;
            case UnlockActionType.UnlockWorldMapContinent:
                return m_continentConfig;
            case UnlockActionType.UnlockWorldMapPOI:
                return m_pointOfInterestConfig;
            case UnlockActionType.UnlockResearch:
                return m_tier;
            default:
                return null;
        }
    }

    public override void ExecuteAction()
    {
        // Building, production and game feature unlocks are broadcast on the event bus. World map
        // unlocks call WorldMapData.Instance directly.
        switch (m_unlockActionType)
        {
            case UnlockActionType.UnlockBuilding:
                EventBus.Dispatch(BuildingEvents.BUILDING_UNLOCKED, m_buildingConfig);
                break;
            case UnlockActionType.UnlockProduction:
                EventBus.Dispatch(ProductionEvents.PRODUCTION_UNLOCKED, m_productionConfig);
                break;
            case UnlockActionType.UnlockWorldMapPOI:
                WorldMapData.Instance.AddPOI(m_pointOfInterestConfig);
                break;
            case UnlockActionType.UnlockGameFeature:
                EventBus.Dispatch(GameEvents.UNLOCK_GAME_FEATURE, m_gameFeature);
                break;
            case UnlockActionType.UnlockWorldMapContinent:
                WorldMapData.Instance.UnlockContinent(m_continentConfig);
                break;
            case UnlockActionType.UnlockWorldMapZone:
                WorldMapData.Instance.UnlockZone(m_zoneConfig);
                break;
            case UnlockActionType.UnlockPOITypes:
                // Passes the POI mask, the mission type mask and the region config together in one
                // call.
                WorldMapData.Instance.UnlockPOIType(m_unlockPOIMask, m_unlockMissionTypeMask, m_poiRegionConfig);
                break;
            case UnlockActionType.UnlockBuildingConsoleType:
                // The null-conditional skips the unlock when GameData has no instance, unlike the
                // other direct calls in this switch.
                GameData.Instance?.UnlockConsoleType(m_buildingConsoleType);
                break;
            case UnlockActionType.UnlockMerchantShips:
                // Merchant ships are unlocked by setting a plain flag on GameData's persistent
                // data, with no event.
                GameData.Instance.PersistentData.IsMerchantUnlocked = true;
                break;
            case UnlockActionType.UnlockUIObject:
                break;
            case UnlockActionType.UnlockResearch:
                break;
        }
    }

    public override string GetDescription()
    {
        // Starts empty, so type values with no case here, such as UnlockPOITypes, return an empty
        // string.
        string result = "";
        switch (m_unlockActionType)
        {
            case UnlockActionType.UnlockBuilding:
                // The building, production, continent, POI and zone texts read through their
                // config references, so each of those fields must be assigned for its matching
                // type.
                result = $"Unlock {m_buildingConfig.GeneralInfo.Name}";
                break;
            case UnlockActionType.UnlockGameFeature:
                result = "Unlock " + m_gameFeature;
                break;
            case UnlockActionType.UnlockProduction:
                // Names the production by the item name of its first result.
                result = "Unlock the production of " + m_productionConfig.FirstResultItem.Config.ItemName;
                break;
            case UnlockActionType.UnlockUIObject:
                result = "Unlock " + m_uiTag;
                break;
            case UnlockActionType.UnlockWorldMapContinent:
                result = "Unlock " + m_continentConfig.Name;
                break;
            case UnlockActionType.UnlockWorldMapPOI:
                result = "Unlock " + m_pointOfInterestConfig.Name;
                break;
            case UnlockActionType.UnlockWorldMapZone:
                result = $"Unlock {m_zoneConfig.Name}";
                break;
            case UnlockActionType.UnlockBuildingConsoleType:
                result = "Unlock " + m_buildingConsoleType;
                break;
            case UnlockActionType.UnlockMerchantShips:
                result = "Unlock Merchant Ships";
                break;
            case UnlockActionType.UnlockResearch:
                result = $"Unlock Research";
                break;
        }

        return result;
    }
}
