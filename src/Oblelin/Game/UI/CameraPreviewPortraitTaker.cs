/*
 * Renders the preview scene from one of several preset virtual camera poses, either into a new
 * Texture2D or into a viewport of a caller's render texture. The pose is picked from an array
 * indexed by CameraSetup, and PortraitScope copies its position, rotation and field of view onto
 * the real camera and sets the render target, putting the old values back on dispose. The second
 * TakePortrait also switches the character preview's animation and active state around the render
 * and restores them afterwards.
 */
namespace Oblelin.Game.UI
{
    using Cinemachine;

    using Oblelin.Engine.Tooling;
    using Oblelin.Game.Character.UI;

    using UnityEngine;

    /// <summary>
    /// This class is responsible for taking a portrait of a character
    /// </summary>
    public class CameraPreviewPortraitTaker : MonoBehaviour
    {
        /// <summary>
        /// Reference Camera for the preview
        /// </summary>
        [SerializeField] private Camera m_camera;

        /// <summary>
        /// Enum for the camera setup
        /// </summary>
        public enum CameraSetup
        {
            /// <summary>
            /// Portrait of the character
            /// </summary>
            Portrait,
            /// <summary>
            /// Player portrait
            /// </summary>
            PlayerPortrait,
            /// <summary>
            /// Hiring preview
            /// </summary>
            HiringPreview
        }

        /// <summary>
        /// One virtual camera per CameraSetup value, looked up by enum value through EnumArray in
        /// GetCameraPosition.
        /// </summary>
        [EnumArray(typeof(CameraSetup))]
        [SerializeField] private CinemachineVirtualCamera[] m_cameras;

        [SerializeField] private Vector2Int m_textureSize = new(512, 512);

        private CinemachineVirtualCamera GetCameraPosition(CameraSetup setup)
            => EnumArray<CameraSetup>.GetValue(m_cameras, setup);

        /// <summary>
        /// Take a portrait of the character
        /// </summary>
        public Texture2D TakePortrait(CameraSetup cameraSetup)
        {
            CinemachineVirtualCamera cam = GetCameraPosition(cameraSetup);

            // Updates the virtual camera's state with world up and a delta time of 1, so the lens
            // state read by PortraitScope is current.
            cam.UpdateCameraState(Vector3.up, 1);

            // Temporary texture sized from m_textureSize (512 by 512 by default); it is released
            // below once the pixels have been copied out.
            RenderTexture renderTexture = RenderTexture.GetTemporary(m_textureSize.x, m_textureSize.y);
            Texture2D texture = new(renderTexture.width, renderTexture.height);

            using (PortraitScope _ = new(m_camera, cam, renderTexture))
            {
                m_camera.targetTexture = renderTexture;
                m_camera.Render();
            }

            // ReadPixels reads from RenderTexture.active, so the render texture is made active for
            // the copy and the previous active texture is restored afterwards; Apply uploads the
            // copied pixels.
            RenderTexture oldActive = RenderTexture.active;
            RenderTexture.active = renderTexture;
            texture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
            texture.Apply();
            RenderTexture.active = oldActive;

            RenderTexture.ReleaseTemporary(renderTexture);

            return texture;
        }

        /// <summary>
        /// Take a portrait of the character
        /// </summary>
        public void TakePortrait(System.Action beforeRender, RenderTexture target, Rect viewport,
            CameraSetup cameraSetup, bool useAnimated = false)
        {
            // The current animation flag is saved so it can be restored after the render; the same
            // context object is passed to both SetActive calls.
            bool previewIsAnimated = CharacterPreviewController.Instance.IsAnimatedCharacter;
            object context = new();
            CharacterPreviewController.Instance.SetCharacterAnimation(useAnimated);
            CharacterPreviewController.Instance.SetActive(context, true);

            CinemachineVirtualCamera cam = GetCameraPosition(cameraSetup);
            using (PortraitScope _ = new(m_camera, cam, target))
            {
                Rect oldRect = m_camera.rect;
                // Camera.rect is a normalized viewport, so (0, 0, 1, 1) fills the whole target;
                // the old rect is put back before the scope restores the rest.
                m_camera.rect = viewport;
                // Runs after the pose, target and animation are set and just before rendering, so
                // the caller can put the right character in the preview.
                beforeRender();
                m_camera.Render();
                m_camera.rect = oldRect;
            }

            CharacterPreviewController.Instance.SetCharacterAnimation(previewIsAnimated);
            CharacterPreviewController.Instance.SetActive(context, false);
        }

        /// <summary>
        /// Captures the camera's pose, target and field of view on construction and restores them
        /// in Dispose; the using blocks restore them even if rendering throws.
        /// </summary>
        private struct PortraitScope : System.IDisposable
        {
            private Camera m_camera;
            private Vector3 m_oldPosition;
            private Quaternion m_oldRotation;
            private RenderTexture m_oldTarget;
            private float m_oldFoV;

            public PortraitScope(Camera camera, CinemachineVirtualCamera virtualCamera, RenderTexture renderTarget)
            {
                m_camera = camera;
                m_oldTarget = m_camera.targetTexture;
                m_oldPosition = m_camera.transform.position;
                m_oldRotation = m_camera.transform.rotation;
                m_oldFoV = m_camera.fieldOfView;

                m_camera.transform.position = virtualCamera.transform.position;
                m_camera.transform.rotation = virtualCamera.transform.rotation;
                m_camera.targetTexture = renderTarget;
                // Field of view comes from the virtual camera's current lens state.
                m_camera.fieldOfView = virtualCamera.State.Lens.FieldOfView;
            }

            public void Dispose()
            {
                m_camera.transform.position = m_oldPosition;
                m_camera.transform.rotation = m_oldRotation;
                m_camera.targetTexture = m_oldTarget;
                m_camera.fieldOfView = m_oldFoV;
            }
        }
    }
}
