/*
 * Save record for one zone: its points of interest, slot and pool arrays, locked point-of-interest
 * and mission type masks, and unlock and seen flags.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.Database;
using Oblelin.Game.Combat.Missions;

namespace Oblelin.Game.WorldMap
{
    [Serializable]
    public struct ZoneSaveData
    {
        public ConfigId ConfigId;
        public List<PointOfInterestSaveData> PointsOfInterest;
        /// <summary>
        /// Marked Obsolete, so any use of PlacedPoIs raises a compiler warning.
        /// </summary>
        [Obsolete] public int[] PlacedPoIs;
        /// <summary>
        /// Each slot refers to a point of interest by PointOfInterestId and also records its pool
        /// index.
        /// </summary>
        public PointOfInterestSlotSaveData[] Slots;
        public PoIPoolData[] PoIPoolDatas;
        public PointOfInterestTypeMask LockedPointOfInterestTypeMask;
        public MissionTypeMask LockedMissionTypes;
        public bool IsUnlocked;
        public bool WasSeen;
    }
}
