/*
 * Empty config component; it marks an entity by presence only.
 */
using Oblelin.Engine.GeneralECS.Common;

namespace Oblelin.Game.Energy;

public struct PureEnergyComponent : IConfigComponentData
{
}
