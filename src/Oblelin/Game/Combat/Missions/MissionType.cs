/*
 * Seven mission types, numbered 0 to 6; MissionTypeMask builds its bits from these numbers.
 */
namespace Oblelin.Game.Combat.Missions;

public enum MissionType
{
    Gathering,
    Survival,
    Conquest,
    Escort,
    Boss,
    Protect,
    Rescue,
}
