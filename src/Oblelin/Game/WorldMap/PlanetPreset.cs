/*
 * Scene singleton that holds four materials, a default and a highlight version for desert and for
 * terraformed terrain. GetMaterial chooses one by biome and highlight flag.
 */
namespace Oblelin.Game.WorldMap
{
    using Oblelin.Engine;
    using UnityEngine;

    public class PlanetPreset : MonoSingleton<PlanetPreset>
    {
        [SerializeField]
        private Material m_desertHighlight;

        [SerializeField]
        private Material m_terraformHighlight;

        [SerializeField]
        private Material m_desertDefault;

        [SerializeField]
        private Material m_terraformDefault;

        public Material DesertHighlightMaterial => m_desertHighlight;

        public Material TerraformHighlightMaterial => m_terraformHighlight;

        public Material DesertMaterial => m_desertDefault;

        public Material TerraformMaterial => m_terraformDefault;

        public Material GetMaterial(BiomeType biome, bool highlight)
        {
            // Only Desert gets the desert materials; every other biome falls through to the
            // terraform pair.
            return biome switch
            {
                BiomeType.Desert => highlight ? m_desertHighlight : m_desertDefault,
                _ => highlight ? m_terraformHighlight : m_terraformDefault
            };
        }
    }
}
