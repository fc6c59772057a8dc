/*
 * Turret allegiance; Hostile is zero and the default, Friendly is one.
 */
namespace Oblelin.Game.Combat;

public enum TurretType
{
	Hostile,
	Friendly
}
