/*
 * Spring drone config that adds an AFK time and whose Create attaches a SpringCameraDroneLogic, so
 * its prefab must carry a SpringCameraDroneModel.
 */
using Game.Drone.Models;
using UnityEngine;

namespace Game.Drone
{
	[CreateAssetMenu(fileName = "SpringCameraDroneConfig", menuName = "Drone/SpringCameraDroneConfig", order = 0)]
	public class SpringCameraDroneConfig : BaseSpringDroneConfig
	{
		[SerializeField] private float m_afkTime;

		public float AfkTime => m_afkTime;
		
		protected override BaseSpringDroneLogic Create(BaseSpringDroneModel model)
		{
			return Create<SpringCameraDroneLogic, SpringCameraDroneConfig, SpringCameraDroneModel>(model);
		}
	}
}
