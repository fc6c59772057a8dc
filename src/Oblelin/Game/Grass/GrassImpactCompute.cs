/*
 * Drives a compute shader that keeps grass impact data. DrawImpact writes a list of impact sources
 * into a buffer holding one float4 per texel, and DrawImpactDeplete runs a fading pass over the
 * same data. Reset drops the texture and zeroes the buffer. The render texture and the per-texel
 * buffer are created lazily and kept the same size, and kernel indices are looked up on the first
 * draw. Each pass sets shared world scale, offset and depletion values, then dispatches one thread
 * per texel in groups of 64.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.Grass
{
    [System.Serializable]
    public class GrassImpactCompute
    {
        [SerializeField]
        private ComputeShader m_shader;

        /// <summary>
        /// Created on the first read of ImpactTexture as a square of side m_impactTextureSize with
        /// random write enabled, and released by Reset.
        /// </summary>
        private RenderTexture m_impactTexture;

        [SerializeField]
        private int m_impactTextureSize = 1024;

        [SerializeField, Range(0, 1)]
        private float m_impactDeplete;

        [SerializeField, Range(0, 1)]
        private float m_burnDeplete;

        /// <summary>
        /// A value of -1 marks a kernel index that has not been looked up; InitKernels checks it
        /// before each draw.
        /// </summary>
        private int m_impactKernelIndex = -1;
        private int m_depleteKernelIndex = -1;
        private int m_clearKernelIndex = -1;

        /// <summary>
        /// Turns the texel count into a group count: a 1024 by 1024 texture has 1048576 texels, and
        /// 1048576 / 64 = 16384 groups.
        /// </summary>
        private const int THREAD_COUNT_IN_GROUP = 64;

        private ComputeBuffer m_impactBuffer;
        private ComputeBuffer m_impactSources;

        public RenderTexture ImpactTexture
        {
            get
            {
                if (m_impactTexture == null)
                {
                    m_impactTexture = new RenderTexture(m_impactTextureSize, m_impactTextureSize, 0, RenderTextureFormat.ARGB32)
                    {
                        enableRandomWrite = true
                    };
                    m_impactTexture.Create();
                }
                return m_impactTexture;
            }
        }

        private void FindKernels()
        {
            m_impactKernelIndex = m_shader.FindKernel("Impact");
            m_depleteKernelIndex = m_shader.FindKernel("Deplete");
            m_clearKernelIndex = m_shader.FindKernel("Clear");
        }

        private void InitKernels()
        {
            if (m_depleteKernelIndex == -1 || m_impactKernelIndex == -1)
            {
                FindKernels();
            }
        }

        private void InitImpactShader(int kernelIndex, Vector2 worldOffset, Vector2 impactTextureWorldSize)
        {
            ValidateImpactBuffer();

            // World scale is world units per texel: a 300 by 300 world area over a 1024 texture
            // gives about 0.293 on each axis.
            m_shader.SetVector(GrassShaderNames.Impact.WORLD_SCALE, new Vector2(impactTextureWorldSize.x / ImpactTexture.width, impactTextureWorldSize.y / ImpactTexture.height));
            m_shader.SetVector(GrassShaderNames.Impact.WORLD_OFFSET, worldOffset);

            // The x component carries the burn depletion and the y component carries the impact
            // depletion.
            m_shader.SetVector(GrassShaderNames.Impact.IMPACT_DEPLETE, new Vector2(m_burnDeplete, m_impactDeplete));

            m_shader.SetInt(GrassShaderNames.Impact.SIZE, m_impactTextureSize);
            // The kernel takes its texture from the global binding of the same name, so that
            // global texture must be set before any draw; GrassImpactRenderer.SetScale sets it.
            m_shader.SetTextureFromGlobal(kernelIndex, GrassShaderNames.Impact.IMPACT_TEXTURE, GrassShaderNames.Impact.IMPACT_TEXTURE);
            m_shader.SetBuffer(kernelIndex, GrassShaderNames.Impact.IMPACT_BUFFER, m_impactBuffer);
        }

        /// <summary>
        /// After the texture is dropped, the next ImpactTexture read creates a fresh one. If the
        /// buffer exists, the Clear kernel zeroes it with one thread per texel of that new texture.
        /// </summary>
        public void Reset()
        {
            if (m_impactTexture != null)
            {
                m_impactTexture.Release();
                m_impactTexture = null;
            }

            if (m_impactBuffer != null)
            {
                m_shader.SetBuffer(m_clearKernelIndex, GrassShaderNames.Impact.IMPACT_BUFFER, m_impactBuffer);
                int threadGroupsX = Mathf.CeilToInt((float)ImpactTexture.width * ImpactTexture.height / THREAD_COUNT_IN_GROUP);
                m_shader.Dispatch(m_clearKernelIndex, threadGroupsX, 1, 1);
            }
        }

        public void DrawImpact(List<Vector4> sources, Vector2 worldOffset, Vector2 impactTextureWorldSize)
        {
            InitKernels();

            int kernel = m_impactKernelIndex;
            InitImpactShader(kernel, worldOffset, impactTextureWorldSize);
            m_shader.SetInt(GrassShaderNames.Impact.IMPACT_COUNT, sources.Count);
            // The sources buffer only grows. It is rebuilt only when it is missing or too small,
            // and a larger old buffer is kept; IMPACT_COUNT tells the kernel how many entries are
            // live.
            if (m_impactSources == null || m_impactSources.count < sources.Count)
            {
                m_impactSources?.Dispose();
                m_impactSources = new ComputeBuffer(sources.Count, sizeof(float) * 4, ComputeBufferType.Structured);
            }

            m_impactSources.SetData(sources);
            m_shader.SetBuffer(kernel, GrassShaderNames.Impact.SOURCES, m_impactSources);

            // The division rounds up, so a texel count that is not a multiple of 64 still gets a
            // last, partial group.
            int threadGroupsX = Mathf.CeilToInt((float)ImpactTexture.width * ImpactTexture.height / THREAD_COUNT_IN_GROUP);
            m_shader.Dispatch(kernel, threadGroupsX, 1, 1);
        }

        public void DrawImpactDeplete(Vector2 worldOffset, Vector2 impactTextureWorldSize)
        {
            InitKernels();

            int kernel = m_depleteKernelIndex;
            InitImpactShader(kernel, worldOffset, impactTextureWorldSize);

            int threadGroupsX = Mathf.CeilToInt((float)ImpactTexture.width * ImpactTexture.height / THREAD_COUNT_IN_GROUP);
            m_shader.Dispatch(kernel, threadGroupsX, 1, 1);
        }

        /// <summary>
        /// Recreates the per-texel buffer, zero-filled, when it is missing or its length no longer
        /// equals the texture's texel count, for example after the texture size changes. A buffer
        /// of matching length keeps its contents between passes, and this is what lets impacts
        /// build up and fade over time.
        /// </summary>
        private void ValidateImpactBuffer()
        {
            if (m_impactBuffer == null || m_impactBuffer.count != ImpactTexture.width * ImpactTexture.height)
            {
                m_impactBuffer?.Dispose();
                m_impactBuffer = new ComputeBuffer(ImpactTexture.width * ImpactTexture.height, sizeof(float) * 4, ComputeBufferType.Structured);
                Vector4[] initialData = new Vector4[ImpactTexture.width * ImpactTexture.height];
                m_impactBuffer.SetData(initialData);
            }
        }
    }
}
