/*
 * Exposes an untyped InteractionContext object, which users must cast.
 */
namespace Game.General.Scripts.New_Interactions
{
    public interface IInteractionContextProvider
    {
        object InteractionContext { get; }
    }
}
