/*
 * A singleton settings asset that holds the grass compute shaders and offers two GPU helpers.
 * CombineTextures binds a data texture and a height texture together with the terrain offset and
 * size, then dispatches the CombineTextures kernel. DrawEllipseGrass copies a CPU texture into a
 * random-write render texture and runs the DrawEllipse kernel over the ellipse's bounding box in
 * pixels. It then reads the result back into the same Texture2D.
 */
using System;
using Oblelin.Engine;
using UnityEngine;
using UnityEngine.Serialization;
using Unity.Mathematics;
using int2 = Unity.Mathematics.int2;
using float2 = Unity.Mathematics.float2;
using float4 = Unity.Mathematics.float4;
using Random = Unity.Mathematics.Random;

namespace Oblelin.Game.Grass
{
    [CreateAssetMenu(menuName = "Oblelin/Config/ProceduralGeometry/ComputeGeometrySettings")]
    public class ComputeGeometrySettings : SingletonScriptableObject<ComputeGeometrySettings>
    {
	    [SerializeField]
	    private bool m_optimizeInstancing = true;
	    
	    [SerializeField]
	    private ComputeShader m_grassComputeShader;
	    [FormerlySerializedAs("m_grassImpact")]
	    [SerializeField]
	    private GrassImpactCompute m_impactCompute;
	    [SerializeField]
	    private ComputeShader m_grassDrawShader;
	    [SerializeField]
	    private ComputeShader m_grassImpactShader;
	    [SerializeField]
	    private ComputeShader m_combineTexturesShader;
	    
	    public GrassImpactCompute ImpactCompute => m_impactCompute;
	    public bool OptimizeInstancing
	    {
		    get { return m_optimizeInstancing; }
		    set { m_optimizeInstancing = value; }
	    }

	    public ComputeShader GrassComputeShader => m_grassComputeShader;

	    /// <summary>
	    /// Convert normalized terrain-space sample position to texture space
	    /// </summary>
	    private Vector2 NormalizedToTextureSpace(Vector2 v, Texture2D texture)
	    {
		    return new Vector2(
			    v.x * texture.width,
			    v.y * texture.height
		    );
	    }

	    public void CombineTextures(Texture dataTexture, float2 dataSize, Texture heightTexture, float2 terrainOffset, float2 terrainSize, Texture result)
	    {
		    int kernel = m_combineTexturesShader.FindKernel("CombineTextures");

		    m_combineTexturesShader.SetTexture(kernel, "_DataTexture", dataTexture);
		    m_combineTexturesShader.SetTexture(kernel, "_HeightTexture", heightTexture);
		    m_combineTexturesShader.SetTexture(kernel, "_Result", result);
		    // The float2 values reach the shader as Vector4 through the xyxx swizzle, so the
		    // shader sees (x, y, x, x).
		    m_combineTexturesShader.SetVector("_DataSize", dataSize.xyxx);
		    m_combineTexturesShader.SetVector("_TerrainSize", terrainSize.xyxx);
		    m_combineTexturesShader.SetVector("_TerrainOffset", terrainOffset.xyxx);
		    // The group counts are the texture's width and height in texels, not texels divided by
		    // the kernel's thread group size.
		    m_combineTexturesShader.Dispatch(kernel, dataTexture.width, dataTexture.height, 1);
	    }
	    
	    public void DrawEllipseGrass(Texture2D targetTexture, Vector2 center, Vector2 radius, Vector4 step, bool interpolate)
	    {
		    int kernel = m_grassDrawShader.FindKernel("DrawEllipse");
		    
		    // The kernel's thread group sizes are read so that the dispatch below can divide the
		    // pixel extent by them.
		    m_grassDrawShader.GetKernelThreadGroupSizes(kernel, out uint x, out uint y, out uint z);

		    // A compute shader can only write to a RenderTexture created with enableRandomWrite,
		    // so the kernel writes here and the result is read back into the Texture2D afterwards.
		    RenderTexture copy = new RenderTexture(
				    targetTexture.width,
				    targetTexture.height,
				    0)
			    {
				    enableRandomWrite = true
			    };
		    Graphics.SetRandomWriteTarget(0, copy);
		    // Blit seeds the copy with the current pixels, so texels the kernel does not write
		    // keep their old values.
		    Graphics.Blit(targetTexture, copy);
		    
		    m_grassDrawShader.SetTexture(kernel, "_SourceTexture", targetTexture);
		    m_grassDrawShader.SetTexture(kernel, "_TargetTexture", copy);
		    
		    // This is the top-left corner of the ellipse's bounding box in pixels. For example,
		    // center (0.5, 0.5) and radius (0.1, 0.1) on a 1024x1024 texture give (409.6, 409.6).
		    Vector2 pos = NormalizedToTextureSpace(center - radius, targetTexture);
		    m_grassDrawShader.SetVector("_Position", pos);
		    
		    // The full box extent in pixels. With the example above, 0.2 * 1024 gives 204.8 on
		    // each axis.
		    Vector2 size = NormalizedToTextureSpace(radius * 2, targetTexture);
		    m_grassDrawShader.SetVector("_Size", size);
		    
		    m_grassDrawShader.SetVector("_Step", step);
		    m_grassDrawShader.SetBool("_Interpolate", interpolate);
		    
		    // Rounds up so the groups cover the whole box. A size of 204.8 with a thread group
		    // size of 8 gives ceil(25.6) = 26 groups.
		    m_grassDrawShader.Dispatch(kernel, (int)math.ceil(size.x / x), (int)math.ceil(size.y / y), 1);

		    // ReadPixels reads from the active render texture. The copy is made active only for
		    // the read, and the previous target is restored afterwards.
		    RenderTexture prevRender = RenderTexture.active;
		    
		    RenderTexture.active = copy;
		    targetTexture.ReadPixels(
			    new Rect(0, 0, copy.width, copy.height),
			    0,
			    0
		    );
		    // Uploads the read-back pixels so that the GPU side of targetTexture matches them.
		    targetTexture.Apply();
		    
		    RenderTexture.active = prevRender;
		    copy.Release();
	    }

    }
}
