/*
 * Empty config component; the entity is marked just by having it.
 */
using Oblelin.Engine.GeneralECS.Common;

namespace Oblelin.Game.General.Planning;

public struct DisableRotationComponent : IConfigComponentData
{
}
