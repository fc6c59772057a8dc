using System;
using Oblelin.Engine.GeneralECS.Common;

namespace Oblelin.Engine.GeneralECS.ZoneManagement.SceneQueryRequest
{
    /// <summary>
    /// Marks an energy producer powered by the sun.
    /// </summary>
    [Serializable]
    public struct SolarEnergyComponent : IConfigComponentData
    {
    }
}
