/*
 * Binds the generic view dispatcher to ECS entities as its data type.
 */
using Oblelin.Engine.UI;
using Unity.Entities;

namespace Oblelin.Game.UI
{
    public class EntityViewDispatcher : ViewDispatcher<Entity>
    {
    }
}
