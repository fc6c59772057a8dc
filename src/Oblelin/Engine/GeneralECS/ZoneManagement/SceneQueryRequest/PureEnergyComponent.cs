using System;
using Oblelin.Engine.GeneralECS.Common;

namespace Oblelin.Engine.GeneralECS.ZoneManagement.SceneQueryRequest
{
    /// <summary>
    /// Marks an energy producer whose output depends on nothing.
    /// </summary>
    [Serializable]
    public struct PureEnergyComponent : IConfigComponentData
    {
    }
}
