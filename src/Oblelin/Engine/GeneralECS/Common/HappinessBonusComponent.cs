using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// A happiness bonus that lasts TotalDays days.
    /// </summary>
    public struct HappinessBonusComponent : IBufferElementData
    {
        public int TotalValue;
        public int RemainingDays;
        public int TotalDays;
    }
}
