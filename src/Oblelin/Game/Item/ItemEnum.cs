/*
 * Item sorting choices: the field to compare by, and ascending or descending order.
 */
namespace Oblelin.Game.Item
{
    public enum ItemCompareOption
    {
        Rarity = 0,
        Level = 1,
        Name = 2,
        ItemType = 3,
        Quantity = 4
    }

    public enum ItemCompareSubOption
    {
        Ascend,
        Descend
    }
}
