/*
 * Empty config component; it only marks the entity that carries it.
 */
using Oblelin.Engine.GeneralECS.Common;

namespace Oblelin.Game.BaseCamp;

public struct StoreBuildingComponent : IConfigComponentData
{
}
