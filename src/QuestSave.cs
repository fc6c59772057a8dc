/*
 * Saved state of one quest: its config, progress, status, objectives and two order counters.
 */
using System.Collections.Generic;
using Oblelin.Engine.Database;

[System.Serializable]
public struct QuestSave
{
    public ConfigId ConfigId;
    public int Progress;
    public QuestStatus Status;
    public List<QuestObjectiveSave> Objectives;
    public int AddOrder;
    public int CompleteOrder;
}
