/*
 * Base class for entity views. Data is valid when the entity exists, and clearing resets the data
 * to Entity.Null.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Unity.Entities;

namespace Oblelin.Game.UI
{
    public abstract class EntityViewUI : ViewUI<Entity>
    {
        protected override bool IsValid(Entity data) => ECS.Exists(data);
        protected override Entity ClearData() => Entity.Null;
    }
}
