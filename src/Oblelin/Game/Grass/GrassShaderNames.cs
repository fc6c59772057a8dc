/*
 * Caches integer shader property IDs for the grass impact effect, so properties are set by ID
 * instead of looked up by string on each call.
 */
using UnityEngine;

namespace Oblelin.Game.Grass
{
    public static class GrassShaderNames
    {
        /// <summary>
        /// Each ID is computed once, when the class is first used, through Shader.PropertyToID.
        /// </summary>
        public static class Impact
        {
            public static readonly int IMPACT_TEXTURE = Shader.PropertyToID("_ImpactTexture");
            public static readonly int IMPACT_TEXTURE_SCALE = Shader.PropertyToID("_ImpactTextureScale");
            public static readonly int IMPACT_BUFFER = Shader.PropertyToID("_ImpactBuffer");
            public static readonly int SOURCES = Shader.PropertyToID("_Sources");
            public static readonly int IMPACT_COUNT = Shader.PropertyToID("_ImpactCount");
            public static readonly int WORLD_SCALE = Shader.PropertyToID("_WorldScale");
            public static readonly int WORLD_OFFSET = Shader.PropertyToID("_WorldOffset");
            public static readonly int IMPACT_DEPLETE = Shader.PropertyToID("_ImpactDeplete");
            public static readonly int SIZE = Shader.PropertyToID("_Size");
        }
    }
}
