/*
 * Six mission states, numbered 0 to 5; Inactive is zero and so the default.
 */
namespace Oblelin.Game.Combat.Missions;

public enum MissionStatus
{
    Inactive,
    Active,
    Complete,
    Fail,
    Success,
    Lose
}
