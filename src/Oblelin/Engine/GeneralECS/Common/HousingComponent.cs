/*
 * Holds a housing entity's basic price as an integer.
 */
using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    public struct HousingComponent : IComponentData
    {
        public int BasicPrice;
    }
}
