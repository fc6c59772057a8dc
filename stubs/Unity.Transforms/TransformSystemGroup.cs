// Stand-in for Unity.Transforms.TransformSystemGroup: the simulation group that brings transforms up to date.
using Unity.Entities;

namespace Unity.Transforms
{
    [UpdateInGroup(typeof(SimulationSystemGroup))]
    public class TransformSystemGroup : ComponentSystemGroup
    {
    }
}
