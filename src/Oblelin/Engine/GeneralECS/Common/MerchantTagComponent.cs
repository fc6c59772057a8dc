/*
 * Empty marker component placed on merchant entities.
 */
using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    public struct MerchantTagComponent : IComponentData
    {
    }
}
