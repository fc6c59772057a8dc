// Stand-in for Cinemachine.LensSettings: a virtual camera's lens, kept as set.
namespace Cinemachine
{
    [System.Serializable]
    public struct LensSettings
    {
        public float FieldOfView;
        public float NearClipPlane;
        public float FarClipPlane;
        public float Aspect;
    }
}
