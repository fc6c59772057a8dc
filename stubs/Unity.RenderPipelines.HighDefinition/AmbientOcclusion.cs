// Stand-in for UnityEngine.Rendering.HighDefinition.AmbientOcclusion: ambient occlusion settings of a volume.
namespace UnityEngine.Rendering.HighDefinition
{
    public sealed class AmbientOcclusion : VolumeComponent
    {
    }
}
