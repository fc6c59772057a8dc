/// <summary>
/// The top-level state of play. Default, the value 0, is the state before a zone sets its own.
/// </summary>
public enum GameState
{
    Default,
    Normal,
    Combat,
    BasePlanning
}
