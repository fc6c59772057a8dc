using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// The merchant assigned to a market place slot.
    /// </summary>
    public struct HasMerchantComponent : IComponentData
    {
        public Entity Merchant;
    }
}
