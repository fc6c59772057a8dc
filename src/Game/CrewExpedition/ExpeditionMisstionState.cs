/*
 * Expedition mission states; Available is 0 and the default.
 */
namespace Game.CrewExpedition
{
    public enum ExpeditionMisstionState
    {
        Available,
        OnGoing,
        Success,
        Fail
    }
}
