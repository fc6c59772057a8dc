/*
 * Saved state of one quest objective: its config, completion count and status.
 */
using Oblelin.Engine.Database;

[System.Serializable]
public struct QuestObjectiveSave
{
    public ConfigId ConfigId;
    public int CompletionCount;
    public QuestObjectiveStatus Status;
}
