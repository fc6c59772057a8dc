using System;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

namespace Oblelin.Game.Skill
{
    /// <summary>
    /// A cloning facility building; each adds its MaxCharges to the charge limit.
    /// </summary>
    [Serializable]
    public struct CloningFacilityComponent : IConfigComponentData, IComponentData
    {
        public int MaxCharges;
    }
}
