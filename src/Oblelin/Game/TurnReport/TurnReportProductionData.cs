/*
 * Production entities grouped into crafting, farming, cooking and recycling lists; a default
 * instance holds null lists.
 */
using System;
using System.Collections.Generic;
using Unity.Entities;

namespace Oblelin.Game.TurnReport
{
    [Serializable]
    public struct TurnReportProductionData
    {
        public List<Entity> Crafting;
        public List<Entity> Farming;
        public List<Entity> Cooking;
        public List<Entity> Recycling;
    }
}
