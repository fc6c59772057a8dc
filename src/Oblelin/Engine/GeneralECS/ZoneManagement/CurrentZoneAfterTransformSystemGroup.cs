using Unity.Entities;
using Unity.Transforms;

namespace Oblelin.Engine.GeneralECS.ZoneManagement
{
    /// <summary>
    /// Update the system after <see cref="TransformSystemGroup"/> to take advantage of the most up to date
    /// <see cref="Translation"/>, <see cref="Rotation"/> and <see cref="NonUniformScale"/> values instead of using
    /// <see cref="PushTransformMatrix"/> and it's other corresponding matrix injection methods.
    /// </summary>
    [UpdateAfter(typeof(TransformSystemGroup))]
    public class CurrentZoneAfterTransformSystemGroup : BaseCurrentZoneSystemGroup
    {
    }
}
