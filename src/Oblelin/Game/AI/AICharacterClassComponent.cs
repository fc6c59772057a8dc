/*
 * ECS component data holding an entity's AICharacterClass value.
 */
using Unity.Entities;

namespace Oblelin.Game.AI
{
    public struct AICharacterClassComponent : IComponentData
    {
        public AICharacterClass CharacterClass;
    }
}
