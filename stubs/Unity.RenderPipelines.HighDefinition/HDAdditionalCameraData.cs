// Stand-in for UnityEngine.Rendering.HighDefinition.HDAdditionalCameraData: HDRP settings of a camera.
namespace UnityEngine.Rendering.HighDefinition
{
    public sealed class HDAdditionalCameraData : MonoBehaviour
    {
    }
}
