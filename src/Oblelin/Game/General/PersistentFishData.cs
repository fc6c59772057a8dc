/*
 * Serializable save container that maps each UniqueId to a list of FishType values; the
 * constructor starts the dictionary empty.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Game.Fishing;

namespace Oblelin.Game.General
{
    [Serializable]
    public class PersistentFishData
    {
        public Dictionary<UniqueId, List<FishType>> FishManagers;

        public PersistentFishData()
        {
            FishManagers = new Dictionary<UniqueId, List<FishType>>();
        }
    }
}
