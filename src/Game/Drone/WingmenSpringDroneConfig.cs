/*
 * Spring drone variant that adds a deactivate delay, default 2, and a fly-in attack delay, default
 * 1.5. Its Create builds a WingmenSpringDroneLogic on a WingmenSpringDroneModel prefab.
 */
using Game.Drone.Models;
using UnityEngine;

namespace Game.Drone
{
	[CreateAssetMenu(fileName = "WingmenSpringDroneConfig", menuName = "Drone/WingmenSpringDroneConfig", order = 0)]
	public class WingmenSpringDroneConfig : SpringDroneConfig
	{
		[SerializeField] private float m_deactivateDelay = 2f;
		[SerializeField] private float m_flyInAttackDelay = 1.5f;

		public float DeactivateDelay => m_deactivateDelay;
		public float FlyInAttackDelay => m_flyInAttackDelay;

		/// <summary>
		/// Replaces the parent's Create rather than calling it, so it assigns the combat config
		/// itself.
		/// </summary>
		protected override BaseSpringDroneLogic Create(BaseSpringDroneModel model)
		{
			var droneLogic = Create<WingmenSpringDroneLogic, WingmenSpringDroneConfig, WingmenSpringDroneModel>(model);
			droneLogic.DroneCombatLogic.Config = DroneCombatConfig;
			
			return droneLogic;
		}
	}
}
