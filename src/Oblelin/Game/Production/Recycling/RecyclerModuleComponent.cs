using Oblelin.Engine.GeneralECS.Common;

namespace Oblelin.Game.Production.Recycling
{
    /// <summary>
    /// Marks a production module that recycles rather than crafts.
    /// </summary>
    public struct RecyclerModuleComponent : IConfigComponentData
    {
    }
}
