// Stand-in for UnityEngine.Rendering.HighDefinition.Bloom: bloom settings of a volume.
namespace UnityEngine.Rendering.HighDefinition
{
    public sealed class Bloom : VolumeComponent
    {
    }
}
