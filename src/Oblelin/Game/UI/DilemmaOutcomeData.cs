/*
 * UI data for a dilemma result: its config, an employee entity, and a list of items each paired
 * with a bool.
 */
using System.Collections.Generic;
using Oblelin.Game.Item;
using Game.Combat.Missions;
using Unity.Entities;

namespace Oblelin.Game.UI
{
    public struct DilemmaOutcomeData
    {
        public DilemmaOutcome Config;
        public Entity Employee;
        public List<(ItemQuantity, bool)> ItemList;
    }
}
