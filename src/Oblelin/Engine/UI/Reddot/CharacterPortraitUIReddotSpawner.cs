/*
 * Specializes DataUIReddotSpawner for ECS Entity data and adds no members of its own.
 */
using Unity.Entities;

namespace Oblelin.Engine.UI.Reddot
{
    public class CharacterPortraitUIReddotSpawner : DataUIReddotSpawner<Entity>
    {

    }
}
