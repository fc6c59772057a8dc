/*
 * Save record for one continent: its config id, its list of zone saves, and an unlock flag.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.Database;

namespace Oblelin.Game.WorldMap
{
    [Serializable]
    public struct ContinentSaveData
    {
        public ConfigId ConfigId;
        public List<ZoneSaveData> Zones;
        public bool IsUnlocked;
	}
}
