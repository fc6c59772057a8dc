/*
 * Adds chosen objects to the camera's normal buffer by redrawing them with a replacement material.
 * Setup checks the material, builds the depth pass tags, looks up the material's "DepthOnly" pass
 * index and then sets m_IsReady. Execute draws only while that flag is set, switching the
 * WRITE_NORMAL_BUFFER keyword on for its own draw and afterwards to the value the lit shader mode
 * implies.
 */
using UnityEngine;
using UnityEngine.Experimental.Rendering;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

/// <summary>
/// Special Effects class. A custom pass that blit normals for post process effects or SSS replacement.
/// </summary>
internal class ExtraNormalPass : CustomPass
{
    [SerializeField] LayerMask m_ObjectLayer = 1;
    [SerializeField] Material m_ReplacementMaterial;

    string m_NormalPassName = "DepthOnly";
    /// <summary>
    /// -1 marks the index as not yet looked up; once Setup stores a value of 0 or more, later Setup
    /// calls keep it even if the material is swapped.
    /// </summary>
    int m_NormalPassIndex = -1;
    ShaderTagId[] m_depthPassIds;
    PerObjectData m_renderConfg;
    bool m_IsReady = false;

    protected override void Setup(ScriptableRenderContext renderContext, CommandBuffer cmd)
    {
        // Without a replacement material m_IsReady is cleared, so Execute skips drawing on every
        // frame.
        if (m_ReplacementMaterial == null)
        {
            m_IsReady = false;
            return;
        }

        // Default pass id.
        if (m_depthPassIds == null)
        {
            m_depthPassIds = new ShaderTagId[2] { new ShaderTagId("DepthOnly"), new ShaderTagId("DepthForwardOnly") };
        }

        if (m_NormalPassIndex < 0)
        {
            // Override materials find normal pass.
            m_NormalPassIndex = m_ReplacementMaterial.FindPass(m_NormalPassName);
        }

        // Configure renderer.
        m_renderConfg = PerObjectData.LightProbe |
            PerObjectData.LightProbeProxyVolume |
            PerObjectData.Lightmaps;

        m_IsReady = true;
    }

    protected override void Execute(CustomPassContext ctx)
    {
        // Should not render.
        if (!m_IsReady) return;

        var renderContext = ctx.renderContext;
        var cmd = ctx.cmd;
        var hdCamera = ctx.hdCamera;
        var cull = ctx.cullingResults;

        // Renderers are picked by their DepthOnly or DepthForwardOnly tags and by m_ObjectLayer,
        // but drawn with the replacement material's pass, so their own shaders do not decide what
        // lands in the buffer.
        var rendererListDesc = new RendererListDesc(m_depthPassIds, cull, hdCamera.camera)
        {
            rendererConfiguration = m_renderConfg,
            renderQueueRange = GetRenderQueueRange(RenderQueueType.All),
            sortingCriteria = SortingCriteria.CommonOpaque | SortingCriteria.RenderQueue,
            excludeObjectMotionVectors = false,
            overrideMaterial = m_ReplacementMaterial,
            overrideMaterialPassIndex = m_NormalPassIndex,
            layerMask = m_ObjectLayer,
        };

        // Draw normals without clear.
        var normalBuffer = ctx.cameraNormalBuffer;
        var depthBuffer = ctx.cameraDepthBuffer;
        // ClearFlag.None keeps the normals and depth already written, so these objects are depth
        // tested against the scene and added on top.
        CoreUtils.SetRenderTarget(cmd, normalBuffer, depthBuffer, ClearFlag.None);
        CoreUtils.SetKeyword(cmd, "WRITE_NORMAL_BUFFER", true);
        CoreUtils.DrawRendererList(renderContext, cmd, RendererList.Create(rendererListDesc));

        // Restore state, judging by the state of depth normal pass.
        bool writeNormal = hdCamera.frameSettings.litShaderMode == LitShaderMode.Forward;
        CoreUtils.SetKeyword(cmd, "WRITE_NORMAL_BUFFER", writeNormal);
    }

    protected override void Cleanup() { }
}
