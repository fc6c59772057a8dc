/*
 * Narrows the entity comparison dispatcher so that it accepts only entities that pass the base
 * check and carry a BaseNPCComponent.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Visitor;
using Unity.Entities;

namespace Oblelin.Game.UI
{
    public class CharacterComparisonDispatcher : ComparisonDispatcher<Entity>
    {
        protected override bool IsValid(Entity data) => base.IsValid(data) && ECS.Has<BaseNPCComponent>(data);
    }
}
