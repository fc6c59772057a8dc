/*
 * Two turret weapons; Minigun is zero and so the default.
 */
namespace Oblelin.Game.Combat;

public enum TurretWeaponType
{
	Minigun,
	Flamethrower	
}
