// Stand-in for UnityEngine.Rendering.HighDefinition.DecalProjector: projects a decal material; keeps its settings, nothing is drawn.
namespace UnityEngine.Rendering.HighDefinition
{
    public class DecalProjector : MonoBehaviour
    {
        public Material material { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
        public float fadeFactor { get; set; } = 1f;
    }
}
