public struct GameStateChangeData
{
    public GameState BeforeState;
    public GameState AfterState;
}
