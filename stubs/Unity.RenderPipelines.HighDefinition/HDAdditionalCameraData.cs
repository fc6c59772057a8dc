// Stand-in for UnityEngine.Rendering.HighDefinition.HDAdditionalCameraData: HDRP settings of a camera.
namespace UnityEngine.Rendering.HighDefinition
{
    public sealed class HDAdditionalCameraData : MonoBehaviour
    {
        /// <summary>
        /// These are properties here but public fields in HDRP, so reflection over fields sees none
        /// of them.
        /// </summary>
        public LayerMask volumeLayerMask { get; set; } = 1;

        public AntialiasingMode antialiasing { get; set; }

        public TAAQualityLevel TAAQuality { get; set; }

        public SMAAQualityLevel SMAAQuality { get; set; }

        public enum AntialiasingMode
        {
            None,
            FastApproximateAntialiasing,
            TemporalAntialiasing,
            SubpixelMorphologicalAntiAliasing
        }

        public enum TAAQualityLevel
        {
            Low,
            Medium,
            High
        }

        public enum SMAAQualityLevel
        {
            Low,
            Medium,
            High
        }
    }
}
