/*
 * Runtime data for an enemy-waves objective, which keeps no state of its own and only builds the
 * logic object for a graph node.
 */
namespace Oblelin.Game.Combat.Missions
{
    public class EnemyWavesObjectiveData : MissionObjectiveData
    {
        public EnemyWavesObjectiveData(EnemyWavesObjectiveConfig config)
        {
        }

        public override MissionObjectiveLogic CreateLogic(MissionObjectivesGraph.Node configNode)
        {
            return new EnemyWavesObjectiveLogic(this, configNode);
        }
    }
}
