/*
 * SetContext receives an IInteractionContextProvider; ResetContext takes no arguments.
 */
namespace Game.General.Scripts.New_Interactions
{
    public interface IContextualInteraction
    {
        void SetContext(IInteractionContextProvider provider);
        void ResetContext();
    }
}
