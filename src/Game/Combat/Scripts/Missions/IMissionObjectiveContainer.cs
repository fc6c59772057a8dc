/*
 * Gives access to a MissionObjectivesGraph that holds the objectives.
 */
using Oblelin.Game.Combat.Missions;

namespace Game.Combat.Scripts.Missions
{
    public interface IMissionObjectiveContainer
    {
        public MissionObjectivesGraph Objectives { get; }
    }
}
