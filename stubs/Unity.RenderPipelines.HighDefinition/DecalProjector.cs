// Stand-in for UnityEngine.Rendering.HighDefinition.DecalProjector: projects a decal material; nothing is drawn.
namespace UnityEngine.Rendering.HighDefinition
{
    public class DecalProjector : MonoBehaviour
    {
    }
}
