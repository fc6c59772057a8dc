/// <summary>
/// Energy quest objectives; EnergyLevel is the only one defined.
/// </summary>
public enum EnergyQuestObjectiveType
{
    EnergyLevel
}
