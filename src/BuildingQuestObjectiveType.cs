/// <summary>
/// Building quest objectives: building, owning amounts, assigning companions to buildings or
/// housing.
/// </summary>
public enum BuildingQuestObjectiveType
{
    BuildBuilding,
    HaveBuildingAmount,
    AssignCompanionToBuilding,
    AssignCompanionToHousing
}
