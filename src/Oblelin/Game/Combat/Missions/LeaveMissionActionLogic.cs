/*
 * Mission action that ends the current mission through the MissionLogic singleton.
 */
using Oblelin.Engine;
using Game.AI.Scripts;

namespace Oblelin.Game.Combat.Missions
{
    public class LeaveMissionActionLogic : ActionLogic
    {
        public override void ExecuteAction()
        {
            MissionLogic.Instance.LeaveMission();
        }
    }
}
