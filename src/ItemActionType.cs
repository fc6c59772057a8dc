/// <summary>
/// Whether an item action adds or removes the item.
/// </summary>
public enum ItemActionType
{
    Add,
    Remove
}
