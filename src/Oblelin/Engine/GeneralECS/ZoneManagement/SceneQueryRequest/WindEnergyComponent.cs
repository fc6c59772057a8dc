using System;
using Oblelin.Engine.GeneralECS.Common;

namespace Oblelin.Engine.GeneralECS.ZoneManagement.SceneQueryRequest
{
    /// <summary>
    /// Marks an energy producer powered by the wind.
    /// </summary>
    [Serializable]
    public struct WindEnergyComponent : IConfigComponentData
    {
    }
}
