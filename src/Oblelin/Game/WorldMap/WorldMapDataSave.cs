/*
 * Top-level world map save: a config id, a point-of-interest id counter, the continent saves, and
 * a Version stamp; CURRENT_VERSION holds 1.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.Database;

namespace Oblelin.Game.WorldMap
{
    [Serializable]
    public struct WorldMapDataSave
    {
        public const int CURRENT_VERSION = 1;
        public ConfigId ConfigId;
        public int PointOfInteresetIdCounter;
        public List<ContinentSaveData> Continents;
        /// <summary>
        /// Obsolete members raise a compiler warning wherever they are still read or written.
        /// </summary>
        [Obsolete] public bool Generated;
        [Obsolete] public PointOfInterestTypeMask LockedPointOfInterestTypeMask;
        public int Version;
    }
}
