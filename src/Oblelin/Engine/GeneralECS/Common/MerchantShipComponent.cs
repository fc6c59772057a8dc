using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// Marks a spaceship that carries merchants.
    /// </summary>
    public struct MerchantShipComponent : IComponentData
    {
    }
}
