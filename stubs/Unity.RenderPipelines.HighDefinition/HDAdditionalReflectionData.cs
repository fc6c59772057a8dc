// Stand-in for UnityEngine.Rendering.HighDefinition.HDAdditionalReflectionData: HDRP settings of a reflection probe.
namespace UnityEngine.Rendering.HighDefinition
{
    public sealed class HDAdditionalReflectionData : MonoBehaviour
    {
    }
}
