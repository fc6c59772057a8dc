// Stand-in for UnityEngine.Rendering.HighDefinition.HDCamera: HDRP's view of a camera and its frame settings.
namespace UnityEngine.Rendering.HighDefinition
{
    public class HDCamera
    {
        public Camera camera;
        public FrameSettings frameSettings;
    }
}
