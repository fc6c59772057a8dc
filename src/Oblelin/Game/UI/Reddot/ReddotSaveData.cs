/*
 * Serializable red-dot save record of new active skills, inventory items and equipment;
 * IReddotSaveHandler fills it by ref and reads it back.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.Database;
using Oblelin.Game.Item;

namespace Oblelin.Game.UI.Reddot
{
    [Serializable]
    public struct ReddotSaveData
    {
        public List<ConfigId> NewLearneActiveSkills;
        public List<ItemInstanceID> NewInventoryItems;
        public List<ItemInstanceID> NewEquipments;
    }
}
