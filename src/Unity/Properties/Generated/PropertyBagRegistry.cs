/*
 * Registers a prebuilt property bag for each listed container type with the Unity.Properties
 * PropertyBag registry when the player starts. Unity calls the single static entry point after
 * assemblies have loaded. Each call passes a newly constructed bag instance to
 * PropertyBag.Register, so later property-bag lookups for those types can find it. The class keeps
 * no state, and its only work is the straight sequence of registrations. For a lookup to see a
 * registered bag, that registration must already have run, so this method has to finish before
 * these types are first visited or serialized through Unity.Properties.
 */
using Unity.Properties;
using UnityEngine;
using UnityEngine.Scripting;

namespace Unity.Properties.Generated
{
    /// <summary>
    /// Has no fields; its only member is the static Initialize below, which is reached through the
    /// attribute on that method.
    /// </summary>
    internal class PropertyBagRegistry
    {
        /// <summary>
        /// AfterAssembliesLoaded makes Unity call this method once assemblies are loaded, before
        /// the first scene loads. Preserve keeps managed code stripping from removing the method
        /// even when no code calls it directly.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterAssembliesLoaded), Preserve]
        public static void Initialize()
        {
            // Each line creates a new bag and registers it under the container type that bag
            // describes. A type whose bag is not listed here gets no registration from this
            // method.
            PropertyBag.Register(new LootSpawnerManager_Data_PropertyBag());
            PropertyBag.Register(new Oblelin_Engine_UniqueId_PropertyBag());
            PropertyBag.Register(new Oblelin_Engine_Database_ConfigId_PropertyBag());
            PropertyBag.Register(new LootSpawnerData_PropertyBag());
            PropertyBag.Register(new CustomizationComponent_PropertyBag());
            PropertyBag.Register(new CustomizationComponent_ColorScheme_PropertyBag());
            PropertyBag.Register(new BaseNpcIconComponent_PropertyBag());
            PropertyBag.Register(new Assets_Game_General_Scripts_Quest_DestroyOnHarvestComponent_PropertyBag());
            PropertyBag.Register(new Game_Character_Scripts_Level_BaseLevelData_PropertyBag());
            PropertyBag.Register(new Game_BaseCamp_BasePlanning_Scripts_ResourceCleanup_CleanupStateComponent_PropertyBag());
            PropertyBag.Register(new Game_Combat_Scripts_Skills_SkillTree_SkillTree_PropertyBag());
            PropertyBag.Register(new Game_Combat_Scripts_Skills_SkillTree_SkillLevelData_PropertyBag());
            PropertyBag.Register(new Engine_GeneralECS_Runtime_Common_AssetReferenceComponent_PropertyBag());
            PropertyBag.Register(new UnityEngine_AddressableAssets_AssetReference_PropertyBag());
            PropertyBag.Register(new Engine_GeneralECS_Runtime_Common_ConfigComponent_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_ResolutionData_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_GraphicSettings_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_SceneWeatherController_SceneWeatherPersistentData_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_SceneWeatherData_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_Weather_WeatherComponent_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_ZoneManagement_ZoneDataManager_Data_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_ZoneManagement_ZoneData_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_Interactions_InteractableObjectData_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_Destructibles_DestructibleData_PropertyBag());
            PropertyBag.Register(new ScriptableEventData_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_SaveLoad_ActivationActionStateManager_Data_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_SaveLoad_AutosaveSettings_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_SaveLoad_GameDataEntry_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_SaveLoad_SavefileMetaData_PropertyBag());
            // Each call is a separate statement with no local state shared between calls, so
            // supporting one more type means adding one more Register line with its bag.
            PropertyBag.Register(new System_DateTime_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_Production_ProductionListComponent_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_PrefabEntitySpawner_PrefabEntityBiomeComponent_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_PrefabEntitySpawner_RequestSpawnSparklesComponent_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_ResourceNodes_RequestSpawnResourcesComponent_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_Dialog_LiteDialogActorComponent_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_General_PersistentGameData_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_Character_CombatStatsComponent_PropertyBag());
            // A bag covers only the properties of its own container type, so a type stored inside
            // another container needs its own Register line, as this pair shows.
            PropertyBag.Register(new Oblelin_Game_Character_CombatStatsComponent_StatData_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_Building_ConstructionSiteComponent_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_BaseCamp_AuraArrowInstanceComponent_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_BaseCamp_DebugAuraMaterialComponent_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_BaseCamp_HQConnectionComponent_PropertyBag());
            PropertyBag.Register(new Oblelin_Engine_ConnectionGraph_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_BaseCamp_PreviewAuraInstanceComponent_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_BaseCamp_Cantina_VisitorBuyFoodComponent_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_BaseCamp_BasePlanning_Foundation_FoundationInstancesComponent_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_BaseCamp_BasePlanning_BuildingAddOn_BuildingAddOnSlotComponent_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_Combat_Missions_MissionState_Data_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_Combat_Missions_MissionData_PropertyBag());
            PropertyBag.Register(new Oblelin_Engine_LazyConfig_PropertyBag());
            PropertyBag.Register(new Oblelin_Game_AI_Pathfinding_PathfindingRequestComponent_PropertyBag());
            PropertyBag.Register(new Oblelin_Engine_OblelinAudioSettings_AudioSettingsData_PropertyBag());
            PropertyBag.Register(new Oblelin_Engine_OblelinGeneralSettings_PropertyBag());
            PropertyBag.Register(new Oblelin_Engine_Serialization_LoadWorldComponent_PropertyBag());
            PropertyBag.Register(new Oblelin_Engine_Serialization_SaveCheckpointManager_Data_PropertyBag());
            PropertyBag.Register(new Oblelin_Engine_Serialization_SaveWorldComponent_PropertyBag());
            PropertyBag.Register(new Oblelin_Engine_GeneralECS_ZoneManagement_ZoneComponent_PropertyBag());
            PropertyBag.Register(new Oblelin_Engine_GeneralECS_Common_EntityNameComponent_PropertyBag());
            PropertyBag.Register(new Oblelin_Engine_GeneralECS_Common_PrefabComponent_PropertyBag());
            PropertyBag.Register(new Oblelin_Engine_GeneralECS_Common_PrefabIdComponent_PropertyBag());
            // This is the last registration. If Register throws for any bag, the bags listed after
            // it in this method are not registered, because nothing here catches the exception.
            PropertyBag.Register(new Oblelin_Engine_GeneralECS_Common_UnityInstanceComponent_PropertyBag());
        }
    }
}
