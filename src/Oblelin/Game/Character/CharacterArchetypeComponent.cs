using Unity.Entities;

namespace Oblelin.Game.Character
{
    /// <summary>
    /// The attribute a generated character is built around.
    /// </summary>
    public struct CharacterArchetypeComponent : IComponentData
    {
        public CharacterAttribute Archetype;
    }
}
