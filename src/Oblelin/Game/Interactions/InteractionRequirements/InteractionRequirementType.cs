/*
 * Kinds of requirement an interaction can check, with explicit values 0 to 7.
 */
namespace Oblelin.Game.Interactions.InteractionRequirements
{
    public enum InteractionRequirementType
    {
        ActionPoints = 0,
        Energy = 1,
        GameFeature = 2,
        HQConnection = 3,
        Items = 4,
        ResourceNodeUnlocked = 5,
        ConsoleUnlocked = 6,
        HasFish = 7
    }
}
