namespace Oblelin.Game.Item;

public enum EquipItemQuestObjectiveType
{
    EquipItem,
    PlayerEquipItemSlot,
}
