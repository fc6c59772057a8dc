/*
 * Empty config component; marks the entity that has it, nothing more.
 */
using Oblelin.Engine.GeneralECS.Common;

namespace Oblelin.Game.Building;

public struct RecyclerBuildingComponent : IConfigComponentData
{
}
