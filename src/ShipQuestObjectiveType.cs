/// <summary>
/// Ship quest objective kinds; landing is the only one defined.
/// </summary>
public enum ShipQuestObjectiveType
{
    Land
}
