/*
 * Read-write WeaponState property, so other code can both read and set the state.
 */
using Game.Combat.Scripts.Weapons_New.Weapons;

namespace Engine.OperationGraph.Operations.Interfaces
{
	public interface IWeaponState
	{
		WeaponState WeaponState { get; set; }
	}
}
