/*
 * Decorator that lets its child run when there is no mission or mission data, or when the mission
 * is Active.
 */
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Game.Combat.Missions;

namespace Oblelin.Game.AI {

	public class MissionActive : Decorator
	{
		public override bool CanExecute()
		{

			var mission = MissionLogic.Instance;
			if (!mission || mission.MissionData == null)
			{
				return true;
			}
			return mission.MissionData.MissionStatus == MissionStatus.Active;
		}
	}
}
