/*
 * Flags mask with one bit per MissionType, shifted by the type's number: Boss, type 4, gives 1 <<
 * 4 = 16, and Rescue, type 6, gives 64. Reordering MissionType moves these bits as well.
 */
using System;

namespace Oblelin.Game.Combat.Missions;

[Flags]
public enum MissionTypeMask
{
	Gathering = 1 << (int)MissionType.Gathering,
	Survival = 1 << (int)MissionType.Survival,
	Conquest = 1 << (int)MissionType.Conquest,
	Escort = 1 << (int)MissionType.Escort,
	Boss = 1 << (int)MissionType.Boss,
	Protect = 1 << (int)MissionType.Protect,
	Rescue = 1 << (int)MissionType.Rescue,
}
