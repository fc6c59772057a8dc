using Unity.Entities;

namespace Oblelin.Engine
{
    /// <summary>
    /// The corporation a merchant works for.
    /// </summary>
    public struct MerchantCorporationComponent : IComponentData
    {
        public Entity Corporation;
    }
}
