/*
 * Config component with no fields; only its presence can be read.
 */
using Oblelin.Engine.GeneralECS.Common;

namespace Oblelin.Game.BaseCamp;

public struct GeneralQualityGroupComponent : IConfigComponentData
{
}
