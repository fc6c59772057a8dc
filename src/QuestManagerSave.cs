using System.Collections.Generic;

/// <summary>
/// Save payload for the quest manager; the tracked indices point into Quests, -1 when none.
/// </summary>
[System.Serializable]
public struct QuestManagerSave
{
    public List<QuestSave> Quests;
    public int TrackedMainQuestIndex;
    public int TrackedSideQuestIndex;
}
