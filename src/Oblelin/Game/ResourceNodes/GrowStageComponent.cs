/*
 * Config-driven growth stage number for a resource node.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

namespace Oblelin.Game.ResourceNodes
{
    public struct GrowStageComponent : IConfigComponentData
    {
        public int Stage;
    }
}
