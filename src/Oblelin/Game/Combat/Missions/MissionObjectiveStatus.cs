/*
 * Objective states; Inactive is zero, so an unset objective status reads as inactive.
 */
namespace Oblelin.Game.Combat.Missions;

public enum MissionObjectiveStatus
{
    Inactive,
    Active,
    Completed,
    Failed
}
