/*
 * Attribute giving a mission objective config class a display name, such as "Destroy
 * Destructible".
 */
using System;

namespace Oblelin.Game.Combat.Missions
{
    public class MissionObjectiveNodeAttribute : Attribute
    {
        public string DisplayName { get; private set; }

        public MissionObjectiveNodeAttribute(string displayName)
        {
            DisplayName = displayName;
        }
    }
}
