namespace Oblelin.Game.Energy;

public enum EnergyQuestObjectiveType
{
    EnergyLevel,
}
