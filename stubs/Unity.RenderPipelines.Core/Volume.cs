// Stand-in for UnityEngine.Rendering.Volume: a post-processing volume holding a profile.
namespace UnityEngine.Rendering
{
    public class Volume : MonoBehaviour
    {
    }
}
