// Stand-in for UnityEngine.Rendering.HighDefinition.Fog: fog settings of a volume.
namespace UnityEngine.Rendering.HighDefinition
{
    public sealed class Fog : VolumeComponent
    {
    }
}
