// Stand-in for UnityEngine.Rendering.HighDefinition.CustomPassVolume: a volume holding custom passes.
namespace UnityEngine.Rendering.HighDefinition
{
    public class CustomPassVolume : MonoBehaviour
    {
    }
}
