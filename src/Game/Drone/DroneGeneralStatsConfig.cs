/*
 * Asset type for general drone stats; it declares no fields of its own.
 */
using UnityEngine;

namespace Game.Drone
{
	[CreateAssetMenu(fileName = "DroneGeneralStatsConfig", menuName = "Drone/DroneGeneralStatsConfig")]
	public class DroneGeneralStatsConfig : ScriptableObject
	{
	}
}
