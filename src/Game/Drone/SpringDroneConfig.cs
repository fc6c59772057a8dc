/*
 * Spring drone config with a combat config, whose Create builds a SpringDroneLogic on a
 * SpringDroneModel prefab.
 */
using Game.Drone.Models;
using UnityEngine;

namespace Game.Drone
{
	[CreateAssetMenu(fileName = "SpringDroneConfig", menuName = "Drone/SpringDroneConfig", order = 0)]
	public class SpringDroneConfig : BaseSpringDroneConfig
	{
		[SerializeField] private SpringDroneCombatConfig m_droneCombatConfig;
		
		public SpringDroneCombatConfig DroneCombatConfig => m_droneCombatConfig;
		
		protected override BaseSpringDroneLogic Create(BaseSpringDroneModel model)
		{
			var droneLogic = Create<SpringDroneLogic, SpringDroneConfig, SpringDroneModel>(model);
			// Set after the generic helper runs, because the helper wires only the movement and
			// rotate configs.
			droneLogic.DroneCombatLogic.Config = DroneCombatConfig;
			
			return droneLogic;
		}
	}
}
