/*
 * Drone actions: attack, idle, harvest and interact.
 */
namespace Game.Drone
{
	public enum DroneAction
	{
		WeaponAttack, 
		WeaponIdle, 
		Harvest, 
		Interact
	}
}
