namespace Oblelin.Game.Visitor
{
    /// <summary>
    /// A character whose interaction can be flagged for a reset, done later by its own logic.
    /// </summary>
    public interface IInteractionReset
    {
        bool NeedsReset { get; set; }
    }
}
