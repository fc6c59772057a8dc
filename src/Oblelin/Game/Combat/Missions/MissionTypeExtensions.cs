/*
 * Helpers for mission types: a fixed mapping from each type to its world-map localization term,
 * and bit tests on the type masks, where a type's integer value is its bit position.
 */
using System;
using Oblelin.Game.WorldMap;

namespace Oblelin.Game.Combat.Missions
{
    public static class MissionTypeExtensions
    {
        public static string GetLocalizationTerm(this MissionType missionType)
        {
            switch(missionType)
            {
                case MissionType.Boss:
                    return "UI/ui_worldmap_missionTypeKillBoss";
                case MissionType.Gathering:
                    return "UI/ui_worldmap_missionTypeGather";
                case MissionType.Survival:
                    return "UI/ui_worldmap_missionTypeSurvive";
                case MissionType.Conquest:
                    return "UI/ui_worldmap_missionTypeConquest";
                case MissionType.Escort:
                    return "UI/ui_worldmap_missionTypeEscort";
                case MissionType.Protect:
                    return "UI/ui_worldmap_missionTypeProtect";
                case MissionType.Rescue:
                    return "UI/ui_worldmap_missionTypeRescue";
                default:
                    // A type with no term listed above throws instead of returning a fallback.
                    throw new ArgumentException($"{missionType} localized term not found.");
            }
        }
        
        public static bool Contains(this MissionTypeMask mask, MissionType missionType)
        {
            // A type with value 2 tests bit 4, so a mask of 5 gives 5 & 4 = 4 and contains that
            // type.
            return ((int)mask & (1L << (int)missionType)) != 0;
        }

        public static bool Contains(this PointOfInterestTypeMask mask, PointOfInterestType type)
        {
            return ((int)mask & (1L << (int)type)) != 0;
        }

        public static bool Overlap(this MissionTypeMask mask1, MissionTypeMask mask2)
        {
            // True when the masks share any bit: 5 & 6 = 4 overlaps, while 5 & 2 = 0 does not.
            return ((int)mask1 & (int)mask2) != 0;
        }
        
        public static bool Overlap(this PointOfInterestTypeMask mask1, PointOfInterestTypeMask mask2)
        {
            return ((int)mask1 & (int)mask2) != 0;
        }
    }
}
