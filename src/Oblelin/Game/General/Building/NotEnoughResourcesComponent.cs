using Unity.Entities;

namespace Oblelin.Game.General.Building
{
    /// <summary>
    /// Marks a building preview whose build cost the storages cannot pay.
    /// </summary>
    public struct NotEnoughResourcesComponent : IComponentData
    {
    }
}
