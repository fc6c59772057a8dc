/// <summary>
/// Enum with two values: EquipItem is 0 and PlayerEquipItemSlot is 1.
/// </summary>
public enum EquipItemQuestObjectiveType
{
    EquipItem,
    PlayerEquipItemSlot
}
