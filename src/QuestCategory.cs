/// <summary>
/// Tutorial quests are kept apart from the main and side quest lists.
/// </summary>
public enum QuestCategory
{
    MainQuest,
    SideQuest,
    Tutorial
}
