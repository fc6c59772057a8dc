/*
 * Kinds of dilemma outcome; default(DilemmaOutcomeType) is Happiness, not Empty.
 */
namespace Game.Combat.Missions
{
    public enum DilemmaOutcomeType
    {
        Happiness,
        Items,
        ReputationGained,
        ReputationLost,
        Money,
        Employee,
        UnlockMissionPoi,
        Empty
    }
}
