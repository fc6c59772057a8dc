// Stand-in for UnityEngine.Rendering.VolumeComponent: one set of overridable volume settings.
namespace UnityEngine.Rendering
{
    public class VolumeComponent : ScriptableObject
    {
    }
}
