/*
 * Lists the objectives of one mission that are meant to appear on the world map.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Combat.Missions;

namespace Oblelin.Game.UI.WorldMap
{
    public class MissionInfoUI : UIWidget
    {
        [UnityEngine.SerializeField]
        private ListView m_objectiveList;
        [UnityEngine.SerializeField]
        private MissionObjectiveInfoLogic m_objectivePrefab;
        
        public void Setup(MissionConfig mission)
        {
            // The list is emptied first so that setting up another mission replaces the old rows
            // rather than adding to them.
            m_objectiveList.Clear();
            // Objectives come in depth order, so rows follow the graph from its root outward, and
            // hidden objectives are skipped without breaking that order.
            var graph = mission.Objectives.GetNodesOrderedByDepth();
            foreach (var node in graph)
            {
                if(!node.Value.ShowInWorldMap)
                    continue;
                var objective = m_objectiveList.Add(m_objectivePrefab);
                objective.Setup(node.Value);
            }
        }
    }
}
