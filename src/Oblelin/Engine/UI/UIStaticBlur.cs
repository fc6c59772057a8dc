/*
 * Shows a blurred still copy of the screen in a RawImage. When enabled, it waits for
 * ScreenSpaceUIPass if that is not ready, allocates a screenshot target and a blur target, hides
 * the image and asks the pass for a screenshot. The work then runs as a chain of callbacks: once
 * the screenshot is ready a blur is requested, and once the blur is ready the image shows the
 * blurred texture. Disabling releases both targets. Animated changes run the blur again on the
 * stored screenshot.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using System.Threading.Tasks;

using Oblelin.Engine;

namespace Oblelin.Engine.UI
{
    [ExecuteAlways]
    [RequireComponent(typeof(RawImage))]
    public class UIStaticBlur : UIBehaviour
    {
        [SerializeField]
        private RawImage m_rawImage;
        /// <summary>
        /// These parameters are passed to every RequestBlur call, including the ones triggered by
        /// animation.
        /// </summary>
        [SerializeField]
        private UIBlur.BlurParameter m_parameters = new UIBlur.BlurParameter
        {
            DownSample = false,
            Radius = 5,
            SampleCount = 10,
            SourceMip = 0,
            DestMip = 0,
        };
        [SerializeField]
        private ScreenSpaceUIPass.PassOrder m_passOrder = ScreenSpaceUIPass.PassOrder.AfterUI;
        private RTHandle m_screenshot;
        private RTHandle m_blurred;

        /// <summary>
        /// Static, so all instances share one material, created the first time any of them is set
        /// up.
        /// </summary>
        private static Material m_material;
        protected override void OnEnable()
        {
            base.OnEnable();
            if(m_rawImage == null)
            {
                m_rawImage = GetComponent<RawImage>();
                if(m_rawImage == null)
                {
                    Debug.LogError("Could not find RawImage component, required for UIStaticBlur");
                    return;
                }
            }
            if (ScreenSpaceUIPass.Instance != null)
            {
                SetupComponent();
            }
            else
            {
                // The handler removes itself after the first notification.
                ScreenSpaceUIPass.InstanceReady += OnUIPassReady;
            }
        }

        private void OnUIPassReady()
        {
            // Unity's overloaded equality makes a destroyed component equal null, so setup is
            // skipped for a component destroyed before the pass became ready.
            if(this != null)
            {
                Task.Delay(1).UnityContinueWith(SetupComponent);
            }

            ScreenSpaceUIPass.InstanceReady -= OnUIPassReady;
        }

        private bool IsRenderTextureReady(RTHandle rt)
        {
            return rt != null && rt.rt != null;
        }

        private void SetupComponent()
        {
            // The cast assumes the HD render pipeline is active; both targets use its color buffer
            // format.
            var surface_format = ((HDRenderPipelineAsset)GraphicsSettings.currentRenderPipeline).currentPlatformRenderPipelineSettings.colorBufferFormat;
            // Allocates only when the handle or its texture is missing, so a handle whose texture
            // still exists is reused. A scale factor of one sizes both targets to the RTHandle
            // reference size.
            if(!IsRenderTextureReady(m_screenshot))
            {
                m_screenshot = RTHandles.Alloc(
                    scaleFactor: Vector2.one,
                    slices: TextureXR.slices,
                    dimension: TextureXR.dimension,
                    colorFormat: surface_format
                    );
            }
            if(!IsRenderTextureReady(m_blurred))
            {
                m_blurred = RTHandles.Alloc(
                    scaleFactor: Vector2.one,
                    slices: TextureXR.slices,
                    dimension: TextureDimension.Tex2D,
                    colorFormat: surface_format
                );
            }
            if(m_material == null)
            {
                m_material = new Material(Shader.Find("UI/NoAlphaRawImage"));
            }
            m_rawImage.material = m_material;
            // The image stays hidden until OnResultReady assigns the blurred texture.
            m_rawImage.enabled = false;
            ScreenSpaceUIPass.Instance.CreateScreenshot(m_passOrder, m_screenshot, OnScreenshotReady);
            // Renders the main camera at once rather than waiting for the next frame.
            Camera.main.Render();
        }

        protected override void OnDisable()
        {
            m_rawImage.enabled = false;
            m_screenshot?.Release();
            m_blurred?.Release();
        }

        private void OnScreenshotReady()
        {
            ScreenSpaceUIPass.Instance?.RequestBlur(m_screenshot, m_blurred, m_parameters, OnResultReady);
        }

        private void OnResultReady()
        {
            m_rawImage.color = Color.white;
            m_rawImage.texture = m_blurred;
            // RTHandles can be larger than the area in use, so rtHandleScale limits the UVs to
            // that area.
            m_rawImage.uvRect = new Rect(Vector2.zero, m_blurred.rtHandleProperties.rtHandleScale);
            m_rawImage.enabled = true;
        }

        /// <summary>
        /// Requests the blur again from the existing screenshot, so animated parameter changes take
        /// effect without a new capture.
        /// </summary>
        protected override void OnDidApplyAnimationProperties()
        {
            base.OnDidApplyAnimationProperties();
            OnScreenshotReady();
        }
    }
}
