// Stand-in for UnityEngine.Rendering.VolumeProfile: a set of volume components.
namespace UnityEngine.Rendering
{
    public sealed class VolumeProfile : ScriptableObject
    {
    }
}
