/*
 * Four turret states; Disabled is zero and so the default.
 */
namespace Oblelin.Game.Combat;

public enum TurretState
{
    Disabled,
    Pending,
    Enabled,
    Malfunction
}
