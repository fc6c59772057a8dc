using I2.Loc;

namespace Oblelin.Game.WorldMap
{
    public static class BiomeTypeExtension
    {
        /// <summary>
        /// The term embeds the member name as written: Lava gives "UI/ui_worldmap_biomeLava".
        /// </summary>
        public static LocalizedString GetLocalizedName(this BiomeType biome)
        {
            return $"UI/ui_worldmap_biome{biome}";
        }
    }
}
