/*
 * Saved state of one promotion objective: its config, status and completion count.
 */
using Oblelin.Engine.Database;

[System.Serializable]
public struct PromotionObjectiveSave
{
    public ConfigId ConfigId;
    public PromotionStatus Status;
    public int CompletionCount;
}
