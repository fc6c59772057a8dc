/*
 * Four view states; None is 0, the default value.
 */
namespace Game.General.Scripts.New_Interactions
{
    public enum InteractionViewState
    {
        None,
        OutOfRange,
        InRange,
        Selected,
    }
}
