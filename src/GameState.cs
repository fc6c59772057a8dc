public enum GameState
{
    Default,
    Normal,
    Combat,
    BasePlanning,
}
