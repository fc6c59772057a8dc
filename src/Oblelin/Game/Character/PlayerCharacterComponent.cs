using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

namespace Oblelin.Game.Character
{
    /// <summary>
    /// Tag of the player character's entity; systems read the player as its singleton.
    /// </summary>
    public struct PlayerCharacterComponent : IConfigComponentData, IComponentData
    {
    }
}
