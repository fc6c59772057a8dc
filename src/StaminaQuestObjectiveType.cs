/// <summary>
/// Stamina quest objective kinds; SpendStamina is the only one.
/// </summary>
public enum StaminaQuestObjectiveType
{
    SpendStamina
}
