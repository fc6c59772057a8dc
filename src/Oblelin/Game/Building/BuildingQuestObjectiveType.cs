namespace Oblelin.Game.Building;

public enum BuildingQuestObjectiveType
{
    BuildBuilding,
    HaveBuildingAmount,
    AssignCompanionToBuilding,
    AssignCompanionToHousing,
}
