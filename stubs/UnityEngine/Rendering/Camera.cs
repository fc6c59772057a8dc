// Stand-in for UnityEngine.Camera: a perspective view with plain projections between world and screen; nothing is rendered.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private static readonly List<Camera> s_Cameras = new List<Camera>();

        private float m_Aspect = -1f;

        public Camera()
        {
            s_Cameras.Add(this);
        }

        public static Camera main
        {
            get
            {
                foreach (Camera camera in allCameras)
                {
                    if (camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                s_Cameras.RemoveAll(c => c == null);
                return s_Cameras.FindAll(c => c.isActiveAndEnabled).ToArray();
            }
        }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraType cameraType { get; set; } = CameraType.Game;

        public int pixelWidth => (int)((targetTexture != null ? targetTexture.width : Screen.width) * rect.width);
        public int pixelHeight => (int)((targetTexture != null ? targetTexture.height : Screen.height) * rect.height);

        public float aspect
        {
            get => m_Aspect > 0f ? m_Aspect : pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;
            set => m_Aspect = value;
        }

        public Matrix4x4 cullingMatrix
        {
            get
            {
                Matrix4x4 worldToCamera = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
                worldToCamera.m20 = -worldToCamera.m20;
                worldToCamera.m21 = -worldToCamera.m21;
                worldToCamera.m22 = -worldToCamera.m22;
                worldToCamera.m23 = -worldToCamera.m23;
                return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane) * worldToCamera;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = Mathf.Tan(0.5f * fieldOfView * Mathf.Deg2Rad) * local.z;
            float ndcX = local.x / (halfHeight * aspect);
            float ndcY = local.y / halfHeight;
            return new Vector3((ndcX + 1f) * 0.5f * pixelWidth + PixelOffsetX, (ndcY + 1f) * 0.5f * pixelHeight + PixelOffsetY, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float ndcX = (position.x - PixelOffsetX) / pixelWidth * 2f - 1f;
            float ndcY = (position.y - PixelOffsetY) / pixelHeight * 2f - 1f;
            float halfHeight = Mathf.Tan(0.5f * fieldOfView * Mathf.Deg2Rad) * position.z;
            Vector3 local = new Vector3(ndcX * halfHeight * aspect, ndcY * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(near, near - transform.position);
        }

        /// <summary>
        /// Empty here; Unity renders the camera's view at once.
        /// </summary>
        public void Render()
        {
        }

        /// <summary>
        /// Always false here, with default parameters; Unity fills them in for a valid camera and
        /// returns true.
        /// </summary>
        public bool TryGetCullingParameters(out ScriptableCullingParameters cullingParameters)
        {
            cullingParameters = default;
            return false;
        }

        private float PixelOffsetX => rect.x * (targetTexture != null ? targetTexture.width : Screen.width);
        private float PixelOffsetY => rect.y * (targetTexture != null ? targetTexture.height : Screen.height);
    }
}
