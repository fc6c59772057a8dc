using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.Rendering;
using UnityEngine.Experimental.Rendering;
using Sirenix.OdinInspector;
using Oblelin.Engine;
#if ENABLE_INPUT_SYSTEM
#if UNITY_2020_2_OR_NEWER
#endif
#endif


namespace Oblelin.Engine.UI
{
#region ScreenSpaceUI

    [Serializable]
    public class ScreenSpaceUIPass : CustomPass
    {
        /// <summary>
        /// Store static instance
        /// </summary>
        public static ScreenSpaceUIPass Instance { get; set; }

        /// <summary>
        /// Invokes when screen space ui pass is ready to use
        /// </summary>
        public static event Action InstanceReady;

        /// <summary>
        /// Stores scene canvas
        /// </summary>
        [SerializeField]
        Canvas m_rootCanvas;

        /// <summary>
        /// When true UI canvases in screen space will be rendered
        /// </summary>
        public bool RenderUI { get; set; } = true;

        /// <summary>
        /// UI camera must reside in screen space pass as HDRP UI camera data is missing
        /// </summary>
        [SerializeField]
        Camera m_uiCamera;

        [SerializeField]
        LayerMask m_uiMask;

        [SerializeField]
        bool m_colorCorrectionOn = false;

        [SerializeField]
        Material m_colorCorrection;

        [SerializeField]
        string m_colorCorrectionPassName = "Custom Pass 0";

        [SerializeField]
        bool m_debugBlendBuffer = false;

        private RTHandle m_blendBuffer;
        private RTHandle m_halfRes;

        private ShaderTagId[] litForwardTags;

        private RTHandle m_uiBuffer;

        private List<UIBlur> m_blurParameters = new();

        public RTHandle BlendBuffer => m_blendBuffer;

        private List<ScreenshotRequest> m_screenshotTargets = new();

        private List<BlurRequest> m_blurRequest = new();

        public enum PassOrder
        {
            BeforeUI,
            AfterUI,
        }

        private struct ScreenshotRequest
        {
            public PassOrder PassOrder;
            public RTHandle Target;
            public Action ReadyCallback;
        }

        public void CreateScreenshot(PassOrder order, RTHandle target, Action onReady)
        {
            m_screenshotTargets.Add(new ScreenshotRequest
            {
                PassOrder = order,
                Target = target,
                ReadyCallback = onReady
            });
        }

        private struct BlurRequest
        {
            public RTHandle Source;
            public RTHandle Result;
            public UIBlur.BlurParameter Parameters;
            public Action OnReady;
        }

        public void RequestBlur(RTHandle source, RTHandle result, UIBlur.BlurParameter parameters, Action onReady)
        {
            m_blurRequest.Add(new BlurRequest
            {
                Source = source,
                Result = result,
                Parameters = parameters,
                OnReady = onReady
            });
        }

        public void PushBlur(UIBlur blur)
        {
            m_blurParameters.Add(blur);
        }

        public void PopBlur(UIBlur blur)
        {
            m_blurParameters.RemoveAll(p => p == blur);
        }

        /// <summary>
        /// Called to initialize pass
        /// </summary>
        protected override void Setup(ScriptableRenderContext renderContext, CommandBuffer cmd)
        {
            base.Setup(renderContext, cmd);
            Instance = this;
            name = "Screen Space UI";

            var graphicsFormat = (GraphicsSettings.currentRenderPipeline as HDRenderPipelineAsset).currentPlatformRenderPipelineSettings.colorBufferFormat;
            m_uiBuffer = RTHandles.Alloc(Vector2.one, TextureXR.slices, dimension: TextureXR.dimension, depthBufferBits: DepthBits.None, colorFormat: graphicsFormat, useDynamicScale: true, name: "UI Buffer");
            m_halfRes = RTHandles.Alloc(Vector2.one * 0.5f, TextureXR.slices, dimension: TextureXR.dimension, depthBufferBits: DepthBits.None, colorFormat: graphicsFormat, useDynamicScale: true, name: "HalfRes");
            m_blendBuffer = RTHandles.Alloc(Vector2.one, TextureXR.slices, dimension: TextureXR.dimension, colorFormat: graphicsFormat, filterMode: FilterMode.Bilinear, useDynamicScale: true, enableRandomWrite: true, useMipMap: true, name: "BlendBuffer");

            litForwardTags = new ShaderTagId[3];
            litForwardTags[0] = HDShaderPassNames.s_ForwardOnlyName;
            litForwardTags[1] = HDShaderPassNames.s_ForwardName;
            litForwardTags[2] = HDShaderPassNames.s_SRPDefaultUnlitName;

            try
            {
                InstanceReady?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Called to destroy pass and cleanup memory
        /// </summary>
        protected override void Cleanup()
        {
            base.Cleanup();
            m_blendBuffer.Release();
            m_halfRes.Release();
            m_uiBuffer.Release();
            if (Instance == this)
                Instance = null;
        }

        protected override bool executeInSceneView => false;

        /// <summary>
        /// Called to update pass every frame
        /// </summary>
        /// <param name="ctx"></param>
        protected override void Execute(CustomPassContext ctx)
        {
            if (ctx.hdCamera.camera.cameraType == CameraType.SceneView) return;
            ctx.hdCamera.camera.cullingMask &= ~(int)m_uiMask;
            if (!RenderUI)
                return;

            {
                var rootCanvas = m_rootCanvas;
                if (rootCanvas.renderMode != RenderMode.ScreenSpaceOverlay)
                {
                    m_uiCamera.aspect = (float)Screen.width / Screen.height;
                    var canvasRect = rootCanvas.transform as RectTransform;
                    var rect = canvasRect.rect;
                    float distance = (rect.height * 0.5f * rootCanvas.transform.localScale.y) / Mathf.Tan(0.5f * Mathf.Deg2Rad * m_uiCamera.fieldOfView);
                    m_uiCamera.transform.position = canvasRect.position - canvasRect.forward * distance;
                    m_uiCamera.transform.rotation = Quaternion.FromToRotation(Vector3.forward, canvasRect.forward);
                    var renderContext = ctx.renderContext;
                    renderContext.SetupCameraProperties(m_uiCamera, false);
                }
            }

            if (m_blurParameters.Count > 0)
            {
                var parameter = m_blurParameters[m_blurParameters.Count - 1].Parameters;
                CustomPassUtils.GaussianBlur(ref ctx, ctx.cameraColorBuffer, m_blendBuffer, m_halfRes, parameter.SampleCount, parameter.Radius, parameter.SourceMip, parameter.DestMip, parameter.DownSample);
            }
            else
            {
                CustomPassUtils.Copy(ref ctx, ctx.cameraColorBuffer, m_blendBuffer, 0, 0);
            }

            ComputeScreenshots(PassOrder.BeforeUI, ctx);

            foreach (var request in m_blurRequest)
            {
                if (request.Source == null || request.Source.rt == null) continue;
                if (request.Result == null || request.Result.rt == null) continue;
                CustomPassUtils.GaussianBlur(ref ctx, request.Source, request.Result, m_halfRes, request.Parameters.SampleCount, request.Parameters.Radius, request.Parameters.SourceMip, request.Parameters.DestMip, request.Parameters.DownSample);
                request.OnReady?.Invoke();
            }
            m_blurRequest.Clear();

            CoreUtils.SetRenderTarget(ctx.cmd, ctx.cameraColorBuffer, ctx.cameraDepthBuffer);
            ctx.cmd.SetRandomWriteTarget(2, m_blendBuffer);

            {
                var camera = ctx.hdCamera.camera;

                camera.TryGetCullingParameters(out var cullingParameters);
                cullingParameters.cullingMask = (uint)m_uiMask.value;
                cullingParameters.cullingMatrix = m_uiCamera.cullingMatrix;
                cullingParameters.cullingOptions = CullingOptions.None;
                var planes = GeometryUtility.CalculateFrustumPlanes(cullingParameters.cullingMatrix);
                for (int i = 0; i < planes.Length; ++i)
                {
                    cullingParameters.SetCullingPlane(i, planes[i]);
                }

                var renderContext = ctx.renderContext;
                var cullResults = renderContext.Cull(ref cullingParameters);
                var desc = new RendererListDesc(litForwardTags, cullResults, m_uiCamera)
                {
                    renderQueueRange = RenderQueueRange.transparent,
                    rendererConfiguration = PerObjectData.None,
                    sortingCriteria = SortingCriteria.CommonTransparent,
                    excludeObjectMotionVectors = false,
                    layerMask = (int)m_uiMask,
                };
             

                if (!m_colorCorrectionOn || m_colorCorrection == null)
                {
                    CoreUtils.DrawRendererList(ctx.renderContext, ctx.cmd, RendererList.Create(desc));
                }
                else
                {
                    // draw renderers
                    CoreUtils.SetRenderTarget(ctx.cmd, m_uiBuffer, ClearFlag.Color | ClearFlag.Depth);
                    CoreUtils.DrawRendererList(ctx.renderContext, ctx.cmd, RendererList.Create(desc));

                    // color correction
                    ctx.propertyBlock.SetTexture("_UIBuffer", m_uiBuffer);
                    CoreUtils.SetRenderTarget(ctx.cmd, ctx.cameraColorBuffer, ClearFlag.None);
                    CoreUtils.DrawFullScreen(ctx.cmd, m_colorCorrection, ctx.cameraColorBuffer, ctx.propertyBlock, m_colorCorrection.FindPass(m_colorCorrectionPassName));
                }

            }

            ctx.cmd.ClearRandomWriteTargets();

            if (m_debugBlendBuffer)
            {
                CustomPassUtils.Copy(ref ctx, m_blendBuffer, ctx.cameraColorBuffer, 0, 0);
            }

            ComputeScreenshots(PassOrder.AfterUI, ctx);
        }

        private void ComputeScreenshots(PassOrder currentOrder, CustomPassContext ctx)
        {
            if (m_screenshotTargets.Count > 0)
            {
                for (int i = m_screenshotTargets.Count - 1; i >= 0; i--)
                {
                    var request = m_screenshotTargets[i];
                    if (request.Target == null || request.Target.rt == null)
                    {
                        m_screenshotTargets.RemoveAt(i);
                    }
                    else if (request.PassOrder == currentOrder)
                    {
                        CustomPassUtils.Copy(ref ctx, ctx.cameraColorBuffer, request.Target, 0, 0);
                        request.ReadyCallback?.Invoke();
                        m_screenshotTargets.RemoveAt(i);
                    }
                }
            }
        }


    }

#endregion
}
