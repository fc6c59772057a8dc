// Stand-in for UnityEngine.Rendering.HighDefinition.HDAdditionalLightData: HDRP settings of a light; the colour is kept.
namespace UnityEngine.Rendering.HighDefinition
{
    public sealed class HDAdditionalLightData : MonoBehaviour
    {
        public Color color { get; private set; } = new Color(1f, 1f, 1f, 1f);

        public void SetColor(Color color) => this.color = color;
    }
}
