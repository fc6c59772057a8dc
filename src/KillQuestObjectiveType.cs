public enum KillQuestObjectiveType
{
    Kill
}
