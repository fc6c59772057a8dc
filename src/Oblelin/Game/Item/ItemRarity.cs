/*
 * Item rarity tiers in implicit order, from Poor as 0 up to Unique as 5.
 */
namespace Oblelin.Game.Item
{
    [System.Serializable]
    public enum ItemRarity
    {
        Poor,
        Common,
        Uncommon,
        Rare,
        Elite,
        Unique
    }
}
