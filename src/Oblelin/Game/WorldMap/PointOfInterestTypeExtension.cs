/*
 * Maps each point-of-interest type to a UI localization term. BasePoint and Dungeon share one
 * term, and unlisted values return a fixed fallback string.
 */
namespace Oblelin.Game.WorldMap
{
    public static class PointOfInterestTypeExtension
    {
        public static string GetLocalizationTerm(this PointOfInterestType type)
        {
            return type switch
            {
                PointOfInterestType.BasePoint => "UI/ui_worldmap_poiDungeon",
                PointOfInterestType.Mission => "UI/ui_worldmap_poiResources",
                PointOfInterestType.Dungeon => "UI/ui_worldmap_poiDungeon",
                PointOfInterestType.Story => "UI/ui_worldmap_poiStory",
                PointOfInterestType.Outpost => "UI/ui_worldmap_poiOutpost",
                PointOfInterestType.ResourceCollect => "UI/ui_worldmap_poiResourceCollection",
                PointOfInterestType.Dilemma => "UI/ui_worldmap_poiDilemma",
                _ => "[NULL]"
            };
        }
    }
}
