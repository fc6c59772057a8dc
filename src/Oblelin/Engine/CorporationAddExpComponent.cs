using Unity.Entities;

namespace Oblelin.Engine
{
    /// <summary>
    /// Experience to add to a corporation.
    /// </summary>
    public struct CorporationAddExpComponent : IComponentData
    {
        public ulong Experience;
    }
}
