namespace Oblelin.Engine.Events
{
    /// <summary>
    /// Sent on a game state change: the state returned to by Back, and the new state.
    /// </summary>
    public struct GameStateChangeData
    {
        public GameState BeforeState;
        public GameState AfterState;
    }
}
