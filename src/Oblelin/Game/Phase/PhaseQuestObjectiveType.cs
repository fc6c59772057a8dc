namespace Oblelin.Game.Phase;

public enum PhaseQuestObjectiveType
{
    NextDay,
    NextPhase,
}
