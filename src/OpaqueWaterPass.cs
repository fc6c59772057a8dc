/*
 * Shows objects on m_ObjectLayer through surfaces on m_StencilLayer wherever they lie behind those
 * surfaces. A first draw renders the stencil-layer objects with m_StencilMaterial, handing it 128
 * through _StencilWrite. A second draw renders the object layer with m_ObjectMaterial's "Forward"
 * pass where the stencil test passes and the scene depth is nearer. Setup must succeed first,
 * since Execute does nothing until m_Ready is set.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Experimental.Rendering;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

/// <summary>
/// Special Effects class. A custom pass that renders objects with stencil mask behind the stencil, like in Greybox game.
/// </summary>
internal class OpaqueWaterPass : CustomPass
{
    /// <summary>
    /// Both masks start at 1, the Default layer alone, which Setup rejects; so is Everything, whose
    /// mask is -1 as an int. The pass stays off until each mask is set to one that compares as 2 or
    /// more.
    /// </summary>
    [SerializeField] LayerMask m_StencilLayer = 1;
    [SerializeField] LayerMask m_ObjectLayer = 1;
    [SerializeField] Material m_StencilMaterial;
    [SerializeField] Material m_ObjectMaterial;

    ShaderTagId[] m_ShaderTags;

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
        m_ShaderTags = new ShaderTagId[]
        {
            new ShaderTagId("Forward"),
            new ShaderTagId("ForwardOnly"),
            new ShaderTagId("SRPDefaultUnlit"),
            new ShaderTagId("StencilMask")
        };
    }

    /// <summary>
    /// Execute render commands.
    /// </summary>
    /// <param name="ctx">Context.</param>
    protected override void Execute(CustomPassContext ctx)
    {
        if (!m_Ready) return;

        // Setup.

        var renderContext = ctx.renderContext;
        var cmd = ctx.cmd;
        var hdCamera = ctx.hdCamera;
        var cull = ctx.cullingResults;

        PerObjectData renderConfig = PerObjectData.LightProbe |
            PerObjectData.LightProbeProxyVolume |
            PerObjectData.Lightmaps;

        // When the camera enables shadowmask, occlusion probe and shadowmask data are also sent
        // per object.
        var frameSettings = hdCamera.frameSettings;
        if (frameSettings.IsEnabled(FrameSettingsField.Shadowmask)) renderConfig |= PerObjectData.OcclusionProbe | PerObjectData.OcclusionProbeProxyVolume | PerObjectData.ShadowMask;

        // Draw - Write stencil.
        m_StencilMaterial.SetInt("_StencilWrite", 128); // pass zwrite
        // Only the depth state is overridden here, as LessEqual with depth writes on; the stencil
        // write itself comes from the material's own pass and the 128 set just above. No render
        // target is set, so this draws into whichever one is already bound.
        var rendererListDescA = new RendererListDesc(m_ShaderTags, cull, hdCamera.camera)
        {
            rendererConfiguration = renderConfig,
            renderQueueRange = RenderQueueRange.all,
            sortingCriteria = SortingCriteria.BackToFront,
            excludeObjectMotionVectors = false,
            overrideMaterial = m_StencilMaterial,
            overrideMaterialPassIndex = 0,
            layerMask = m_StencilLayer,
            stateBlock = new RenderStateBlock(RenderStateMask.Depth)
            {
                depthState = new DepthState(true, CompareFunction.LessEqual)
            },
        };
        CoreUtils.DrawRendererList(renderContext, cmd, RendererList.Create(rendererListDescA));

        // Draw - Only when the stencil bit is set.
        var stencilState = new StencilState(
            enabled: true,
            readMask: 128, // only read the first bit of stencil buffer
            writeMask: 255,
            compareFunction: CompareFunction.NotEqual,
            passOperation: StencilOp.Keep,
            failOperation: StencilOp.Keep,
            zFailOperation: StencilOp.Keep);

        // The stored stencil masked by 128 is compared with the block's reference, which is not
        // set here, and passes when they differ. The Greater depth test lets a fragment through
        // only where something nearer, such as the stencil surface, is already in depth, so the
        // object shows through it.
        var rendererListDescB = new RendererListDesc(m_ShaderTags, cull, hdCamera.camera)
        {
            rendererConfiguration = renderConfig,
            renderQueueRange = RenderQueueRange.all,
            sortingCriteria = SortingCriteria.CommonTransparent,
            excludeObjectMotionVectors = false,
            overrideMaterial = m_ObjectMaterial,
            overrideMaterialPassIndex = m_ObjectMaterial.FindPass("Forward"),
            layerMask = m_ObjectLayer,
            stateBlock = new RenderStateBlock(RenderStateMask.Depth)
            {
                mask = RenderStateMask.Depth | RenderStateMask.Stencil,
                stencilState = stencilState,
                depthState = new DepthState(true, CompareFunction.Greater)
            },
        };
        CoreUtils.DrawRendererList(renderContext, cmd, RendererList.Create(rendererListDescB));
    }

    /// <summary>
    /// Setup allocates no render textures or buffers, so there is nothing to release.
    /// </summary>
    protected override void Cleanup() { }

    /// <summary>
    /// Only the stencil material is returned, so m_ObjectMaterial is not listed for the inspector.
    /// </summary>
    public override IEnumerable<Material> RegisterMaterialForInspector()
    {
        yield return m_StencilMaterial;
    }

}
