using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Experimental.Rendering;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

/// <summary>
/// Special Effects class. A custom pass that renders objects with stencil mask behind the stencil, like in Greybox game.
/// </summary>
internal class ObjectBehindPass : CustomPass
{
    /// <summary>
    /// As in the other stencil pass, a mask value below 2, including any mask with layer 31, keeps
    /// the pass off.
    /// </summary>
    [SerializeField] LayerMask m_StencilLayer = 1;
    [SerializeField] LayerMask m_ObjectLayer = 1;
    [SerializeField] Material m_StencilMaterial;
    [SerializeField] Material m_ObjectMaterial;
    /// <summary>
    /// One HDRP user stencil bit serves as both the written value and the mask, so the other
    /// stencil bits are left as they were.
    /// </summary>
    [SerializeField] UserStencilUsage m_StencilBit = UserStencilUsage.UserBit1;

    ShaderTagId[] m_ShaderTags;
    string[] m_ShaderNames;

    bool m_Ready = false;

    /// <summary>
    /// Virtual function to implement to setup the custom pass.
    /// </summary>
    /// <param name="renderContext">Render Context.</param>
    /// <param name="cmd">Command buffer to record command to.</param>
    protected override void Setup(ScriptableRenderContext renderContext, CommandBuffer cmd)
    {
        // Return, if true
        if (m_StencilMaterial == null || m_ObjectMaterial == null || m_StencilLayer < 2 || m_ObjectLayer < 2)
        {
            m_Ready = false;
            return;
        }

        m_Ready = true;

        // Shader tags.
        this.m_ShaderTags = new ShaderTagId[]
        {
            new ShaderTagId("Forward"),
            new ShaderTagId("ForwardOnly"),
            new ShaderTagId("SRPDefaultUnlit"),
            new ShaderTagId("StencilMask")
        };

        // These tags are used only for the pass lookup on the object material. StencilMask is left
        // out on purpose.
        this.m_ShaderNames = new string[]
        {
            "Forward",
            "ForwardOnly",
            "SRPDefaultUnlit"
        };
    }

    /// <summary>
    /// Execute render commands.
    /// </summary>
    /// <param name="ctx">Context.</param>
    protected override void Execute(CustomPassContext ctx)
    {
        // If invalid, return
        if (!m_Ready) return;

        // Setup.

        var renderContext = ctx.renderContext;
        var cmd = ctx.cmd;
        var hdCamera = ctx.hdCamera;
        var cull = ctx.cullingResults;

        PerObjectData renderConfig = PerObjectData.LightProbe |
            PerObjectData.LightProbeProxyVolume |
            PerObjectData.Lightmaps;

        var frameSettings = hdCamera.frameSettings;
        if (frameSettings.IsEnabled(FrameSettingsField.Shadowmask)) renderConfig |= PerObjectData.OcclusionProbe | PerObjectData.OcclusionProbeProxyVolume | PerObjectData.ShadowMask;

        // Flags for stencil comparison.

        m_StencilMaterial.SetInt("_StencilWrite", (int)m_StencilBit);

        // With Always and Replace limited by the write mask, each stencil-layer pixel that passes
        // depth gets this one bit set.
        var stencilState = new StencilState(
            enabled: true,
            readMask: 255,
            writeMask: (byte)m_StencilBit,
            compareFunction: CompareFunction.Always, // just set bits
            passOperation: StencilOp.Replace, // set values
            failOperation: StencilOp.Keep,
            zFailOperation: StencilOp.Keep
        );

        // No override material is set here, so the stencil-layer objects draw with their own
        // shaders under this state block.
        var rendererListDescA = new RendererListDesc(m_ShaderTags, cull, hdCamera.camera)
        {
            rendererConfiguration = renderConfig,
            renderQueueRange = RenderQueueRange.all,
            sortingCriteria = SortingCriteria.BackToFront, // sort it for stencil writing!
            excludeObjectMotionVectors = false,
            overrideMaterialPassIndex = 0,
            layerMask = m_StencilLayer,
            stateBlock = new RenderStateBlock(RenderStateMask.Depth)
            {
                mask = RenderStateMask.Stencil | RenderStateMask.Depth,
                depthState = new DepthState(true, CompareFunction.LessEqual), // Z-test for compare
                stencilReference = (int)m_StencilBit,
                stencilState = stencilState
            },
        };

        // Draw stencil.

        var colorBuffer = ctx.cameraColorBuffer;
        var depthBuffer = ctx.cameraDepthBuffer;
        // With only the depth buffer bound, the first draw affects depth and stencil and never
        // color.
        CoreUtils.SetRenderTarget(cmd, depthBuffer, ClearFlag.None);
        CoreUtils.DrawRendererList(renderContext, cmd, RendererList.Create(rendererListDescA));

        // Draw below stencil.
        var stencilStateRejectCompare = new StencilState(
            enabled: true,
            readMask: (byte)m_StencilBit, // give the stencil presence value
            writeMask: 255,
            compareFunction: CompareFunction.NotEqual,
            passOperation: StencilOp.Keep,
            failOperation: StencilOp.Keep,
            zFailOperation: StencilOp.Keep
        );

        // Find the max value between shader passes as we need to use the same pass for every shader
        // so sorting algo will work properly.
        int maxPassIndex = 0;
        // The highest index found across the listed passes wins. Missing passes return -1 and are
        // ignored, and index 0 is used when none is found.
        for (int i = 0; i < m_ShaderNames.Length; i++)
        {
            var pass = m_ObjectMaterial.FindPass(m_ShaderNames[i]);
            if (pass >= maxPassIndex) maxPassIndex = pass;
        }

        // Draw objects under stencil mask.
        var rendererListDescB = new RendererListDesc(m_ShaderTags, cull, hdCamera.camera)
        {
            rendererConfiguration = renderConfig,
            renderQueueRange = RenderQueueRange.all,
            sortingCriteria = SortingCriteria.CommonTransparent,
            excludeObjectMotionVectors = false,
            overrideMaterial = m_ObjectMaterial,
            overrideMaterialPassIndex = maxPassIndex,
            layerMask = m_ObjectLayer,
            stateBlock = new RenderStateBlock(RenderStateMask.Depth)
            {
                mask = RenderStateMask.Stencil | RenderStateMask.Depth,
                depthState = new DepthState(true, CompareFunction.Greater), // Z-test for compare
                stencilState = stencilStateRejectCompare
            },
        };

        // The reference is 0 and the read mask is the chosen bit, so NotEqual passes only where
        // the bit was set above. Depth Greater then limits the draw to fragments hidden behind the
        // masking surfaces.
        CoreUtils.SetRenderTarget(cmd, colorBuffer, depthBuffer, ClearFlag.None);
        CoreUtils.DrawRendererList(renderContext, cmd, RendererList.Create(rendererListDescB));
    }

    protected override void Cleanup() { }

    public override IEnumerable<Material> RegisterMaterialForInspector()
    {
        yield return m_StencilMaterial;
    }

}
