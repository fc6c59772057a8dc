/*
 * Static accessors for localized text. Each property passes a fixed term key, made of its
 * category, a slash and the property name, to LocalizationManager.GetTranslation, so the text is
 * looked up on every read rather than stored. The nested Missions and UI classes match the
 * category part of their keys. Because the keys are plain strings, a missing or misspelled term
 * surfaces only when a property is read, not at compile time.
 */
namespace I2.Loc
{
    /// <summary>
    /// Renaming a property here does not change its key, since each key is a literal string; a
    /// property and its term stay matched only by hand.
    /// </summary>
    public static class ScriptLocalization
    {
        #region Missions

        /// <summary>
        /// Every key in this class begins with the Missions category.
        /// </summary>
        public static class Missions
        {

            /// <summary>
            /// Four biome entries, numbered 001 to 004, and each read calls the translation lookup
            /// again.
            /// </summary>
            public static string missions_Biome001     { get { return LocalizationManager.GetTranslation ("Missions/missions_Biome001"); } }
            public static string missions_Biome002     { get { return LocalizationManager.GetTranslation ("Missions/missions_Biome002"); } }
            public static string missions_Biome003     { get { return LocalizationManager.GetTranslation ("Missions/missions_Biome003"); } }
            public static string missions_Biome004     { get { return LocalizationManager.GetTranslation ("Missions/missions_Biome004"); } }
        }
        #endregion


        #region UI

        /// <summary>
        /// Every key in this class begins with the UI category, followed by the property name
        /// unchanged.
        /// </summary>
        public static class UI
        {

            /// <summary>
            /// World map point-of-interest labels; more of them follow the research and dropdown
            /// entries further down.
            /// </summary>
            public static string ui_worldmap_poiStory     { get { return LocalizationManager.GetTranslation ("UI/ui_worldmap_poiStory"); } }
            public static string ui_worldmap_poiResources     { get { return LocalizationManager.GetTranslation ("UI/ui_worldmap_poiResources"); } }
            public static string ui_worldmap_poiDungeon     { get { return LocalizationManager.GetTranslation ("UI/ui_worldmap_poiDungeon"); } }
            /// <summary>
            /// World map mission type names, one per mission type term, listed alphabetically from
            /// Conquest to Survive.
            /// </summary>
            public static string ui_worldmap_missionTypeConquest     { get { return LocalizationManager.GetTranslation ("UI/ui_worldmap_missionTypeConquest"); } }
            public static string ui_worldmap_missionTypeEscort     { get { return LocalizationManager.GetTranslation ("UI/ui_worldmap_missionTypeEscort"); } }
            public static string ui_worldmap_missionTypeGather     { get { return LocalizationManager.GetTranslation ("UI/ui_worldmap_missionTypeGather"); } }
            public static string ui_worldmap_missionTypeKillBoss     { get { return LocalizationManager.GetTranslation ("UI/ui_worldmap_missionTypeKillBoss"); } }
            public static string ui_worldmap_missionTypeProtect     { get { return LocalizationManager.GetTranslation ("UI/ui_worldmap_missionTypeProtect"); } }
            public static string ui_worldmap_missionTypeRescue     { get { return LocalizationManager.GetTranslation ("UI/ui_worldmap_missionTypeRescue"); } }
            public static string ui_worldmap_missionTypeSurvive     { get { return LocalizationManager.GetTranslation ("UI/ui_worldmap_missionTypeSurvive"); } }
            /// <summary>
            /// A single world map tip for the zoom control.
            /// </summary>
            public static string ui_worldmap_zoomControlTip     { get { return LocalizationManager.GetTranslation ("UI/ui_worldmap_zoomControlTip"); } }
            /// <summary>
            /// Labels for continuing, pausing and starting research.
            /// </summary>
            public static string ui_research_control_continueResearch     { get { return LocalizationManager.GetTranslation ("UI/ui_research_control_continueResearch"); } }
            public static string ui_research_control_pauseResearch     { get { return LocalizationManager.GetTranslation ("UI/ui_research_control_pauseResearch"); } }
            public static string ui_research_control_startResearch     { get { return LocalizationManager.GetTranslation ("UI/ui_research_control_startResearch"); } }
            /// <summary>
            /// Dropdown descriptions for class, hiring cost, level and rarity.
            /// </summary>
            public static string ui_dropdown_desc_class     { get { return LocalizationManager.GetTranslation ("UI/ui_dropdown_desc_class"); } }
            public static string ui_dropdown_desc_hiringCost     { get { return LocalizationManager.GetTranslation ("UI/ui_dropdown_desc_hiringCost"); } }
            public static string ui_dropdown_desc_level     { get { return LocalizationManager.GetTranslation ("UI/ui_dropdown_desc_level"); } }
            public static string ui_dropdown_desc_rarity     { get { return LocalizationManager.GetTranslation ("UI/ui_dropdown_desc_rarity"); } }
            /// <summary>
            /// Further world map point-of-interest labels, set apart from the first group only by
            /// their position.
            /// </summary>
            public static string ui_worldmap_poiOutpost     { get { return LocalizationManager.GetTranslation ("UI/ui_worldmap_poiOutpost"); } }
            public static string ui_worldmap_poiResourceCollection     { get { return LocalizationManager.GetTranslation ("UI/ui_worldmap_poiResourceCollection"); } }
            public static string ui_worldmap_poiDilemma     { get { return LocalizationManager.GetTranslation ("UI/ui_worldmap_poiDilemma"); } }
            /// <summary>
            /// A general-purpose label for all.
            /// </summary>
            public static string ui_general_all     { get { return LocalizationManager.GetTranslation ("UI/ui_general_all"); } }
            /// <summary>
            /// Build mode names for cleanup, relocation group, deconstruction and foundation group.
            /// </summary>
            public static string ui_buildmode_cleanup_name     { get { return LocalizationManager.GetTranslation ("UI/ui_buildmode_cleanup_name"); } }
            public static string ui_buildmode_relocation_group_name     { get { return LocalizationManager.GetTranslation ("UI/ui_buildmode_relocation_group_name"); } }
            public static string ui_buildmode_deconstruction_name     { get { return LocalizationManager.GetTranslation ("UI/ui_buildmode_deconstruction_name"); } }
            public static string ui_buildmode_foundation_group_name     { get { return LocalizationManager.GetTranslation ("UI/ui_buildmode_foundation_group_name"); } }
            /// <summary>
            /// Build mode messages for buildings that cannot be destroyed or relocated.
            /// </summary>
            public static string ui_buildmode_deconstruction_cannot_destroy     { get { return LocalizationManager.GetTranslation ("UI/ui_buildmode_deconstruction_cannot_destroy"); } }
            public static string ui_buildmode_relocation_cannot_relocate     { get { return LocalizationManager.GetTranslation ("UI/ui_buildmode_relocation_cannot_relocate"); } }
            /// <summary>
            /// End-of-day report descriptions for hunger, level gains, new hires, joblessness and
            /// homelessness.
            /// </summary>
            public static string ui_endofdayreport_desc_hungry     { get { return LocalizationManager.GetTranslation ("UI/ui_endofdayreport_desc_hungry"); } }
            public static string ui_endofdayreport_desc_gainedLevel     { get { return LocalizationManager.GetTranslation ("UI/ui_endofdayreport_desc_gainedLevel"); } }
            public static string ui_endofdayreport_desc_newHires     { get { return LocalizationManager.GetTranslation ("UI/ui_endofdayreport_desc_newHires"); } }
            public static string ui_endofdayreport_desc_jobless     { get { return LocalizationManager.GetTranslation ("UI/ui_endofdayreport_desc_jobless"); } }
            public static string ui_endofdayreport_desc_homeless     { get { return LocalizationManager.GetTranslation ("UI/ui_endofdayreport_desc_homeless"); } }
            /// <summary>
            /// Visitor entries for arrivals and for visitors leaving the next day.
            /// </summary>
            public static string ui_endofdayreport_desc_visitorLeavingNextDay     { get { return LocalizationManager.GetTranslation ("UI/ui_endofdayreport_desc_visitorLeavingNextDay"); } }
            public static string ui_endofdayreport_desc_visitorArrived     { get { return LocalizationManager.GetTranslation ("UI/ui_endofdayreport_desc_visitorArrived"); } }
            /// <summary>
            /// End-of-day report income sources: store, others, cantina and dormitory.
            /// </summary>
            public static string ui_endofdayreport_desc_incomeSourceStore     { get { return LocalizationManager.GetTranslation ("UI/ui_endofdayreport_desc_incomeSourceStore"); } }
            public static string ui_endofdayreport_desc_incomeSourceOthers     { get { return LocalizationManager.GetTranslation ("UI/ui_endofdayreport_desc_incomeSourceOthers"); } }
            public static string ui_endofdayreport_desc_incomeSourceCantina     { get { return LocalizationManager.GetTranslation ("UI/ui_endofdayreport_desc_incomeSourceCantina"); } }
            /// <summary>
            /// The last UI entry; a new term needs a property added here, with a key matching its
            /// category and name.
            /// </summary>
            public static string ui_endofdayreport_desc_incomeSourceDormitory     { get { return LocalizationManager.GetTranslation ("UI/ui_endofdayreport_desc_incomeSourceDormitory"); } }
        }
        #endregion
    }
}
