// Stand-in for UnityEngine.Rendering.HighDefinition.MicroShadowing: micro shadowing settings of a volume.
namespace UnityEngine.Rendering.HighDefinition
{
    public sealed class MicroShadowing : VolumeComponent
    {
    }
}
