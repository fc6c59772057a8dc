/*
 * Story progress events and story character identifiers as enums.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using Oblelin.Engine.Database;

namespace Oblelin.Game.Story
{
    public enum StoryEvent
    {
        /// <summary>
        /// Default is 0, so main missions take 1 through 18 in order; inserting a value shifts
        /// every following mission up to the explicit 800.
        /// </summary>
        Default,

        Mission_0_CrashLanding_Completed,
        Mission_1_ShatteredCore_Completed,
        Mission_2_LostAndFound_Completed,
        Mission_3_TheBiggerTheyAre_Completed,
        Mission_4_DeepScan_Completed,
        Mission_5_RetracingMySteps_Completed,
        Mission_6_YouReapWhatYouSow_Completed,
        Mission_7_BlackSwanDown_Completed,
        Mission_8_RetroFit_Completed,
        Mission_9_Oasis_Completed,
        Mission_10_MakingAMint_Completed,
        Mission_11_PassingTheTorch_Completed,
        Mission_12_Pathmakers_Completed,
        Mission_13_Dungeon_1_1_Descent_Completed,
        Mission_14_Dungeon_1_2_Pursuit_Completed,
        Mission_15_Dungeon_1_3_Ascension_Completed,
        Mission_16_Dungeon_1_4_LightInTheDark_Completed,
        Mission_17_Dungeon_1_5_Beyond_Completed,

        /// <summary>
        /// From here on, values are explicit and break the implicit run: the side mission is 800,
        /// and story events run from 1000 to 1006.
        /// </summary>
        SideMission_Livestream_Completed = 800,

        Max23_Freed_from_CloningFacility = 1000,
        Mei_Hiding_in_HQ = 1001,
        Mei_Met_Player = 1002,
        Veronika_Landing = 1003,
        Daniel_and_Followers_Visit_Base = 1004,
        Daniel_Oasis_Outpost_Restored = 1005,

        NewGame_Started = 1006,
    }

    public enum StoryNPC
    {
        Default,
        Max23 = 1,
        Mei = 2,
        Veronika = 3,
        Daniel = 4,
        Marcello = 5,
        Sonia = 6,
        Kaja = 7,

        /// <summary>
        /// Visitors count up from 100, so VisitorB to VisitorD are 101 to 103; employees restart
        /// explicitly at 104, which makes EmployeeD 107.
        /// </summary>
        VisitorA = 100,
        VisitorB,
        VisitorC,
        VisitorD,

        EmployeeA = 104,
        EmployeeB,
        EmployeeC,
        EmployeeD
    }
}
