// Stand-in for UnityEngine.Rendering.HighDefinition.HDAdditionalLightData: HDRP settings of a light.
namespace UnityEngine.Rendering.HighDefinition
{
    public sealed class HDAdditionalLightData : MonoBehaviour
    {
    }
}
