/*
 * Data holder whose one job is to build a DestroyDestructibleObjectiveLogic bound to itself and
 * the given graph node.
 */
namespace Oblelin.Game.Combat.Missions
{
    public class DestroyDestructibleObjectiveData : MissionObjectiveData
    {
        public override MissionObjectiveLogic CreateLogic(MissionObjectivesGraph.Node configNode)
        {
            return new DestroyDestructibleObjectiveLogic(this, configNode);
        }
    }
}
