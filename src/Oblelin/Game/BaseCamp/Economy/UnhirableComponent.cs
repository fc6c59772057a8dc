/*
 * Config component with no fields, meaningful only by being present.
 */
using Oblelin.Engine.GeneralECS.Common;

namespace Oblelin.Game.BaseCamp.Economy;

public struct UnhirableComponent : IConfigComponentData
{
}
