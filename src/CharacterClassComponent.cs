/*
 * Component holding an entity's CharacterClass; implements IConfigComponentData and
 * IComponentData.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

public struct CharacterClassComponent : IConfigComponentData, IComponentData
{
    public CharacterClass Class;
}
