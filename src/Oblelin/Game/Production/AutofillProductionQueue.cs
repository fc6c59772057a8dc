/*
 * Empty marker implementing the config component interface; it carries no data.
 */
using Oblelin.Engine.GeneralECS.Common;

namespace Oblelin.Game.Production;

public struct AutofillProductionQueue : IConfigComponentData
{
}
