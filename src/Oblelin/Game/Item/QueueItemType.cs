namespace Oblelin.Game.Item;

/// <summary>
/// What a queued production counts towards the objective: its result items (the default) or its
/// required items.
/// </summary>
public enum QueueItemType
{
    CheckResultItems,
    CheckRequiredItems,
}
