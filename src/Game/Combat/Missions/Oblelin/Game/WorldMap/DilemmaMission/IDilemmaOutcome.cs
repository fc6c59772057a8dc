/*
 * Dilemma outcome contract: its type, a validity check, and a callback for when the outcome is
 * reached.
 */
namespace Game.Combat.Missions.Oblelin.Game.WorldMap.DilemmaMission
{
    public interface IDilemmaOutcome
    {
        public DilemmaOutcomeType OutcomeType { get; }
        public void OnOutcomeReached();
        public bool IsOutcomeValid();
    }
}
