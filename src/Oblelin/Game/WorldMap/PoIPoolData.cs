/*
 * Pool data holding an int cooldown.
 */
namespace Oblelin.Game.WorldMap
{
    public struct PoIPoolData 
    {
        public int Cooldown;
    }
}
