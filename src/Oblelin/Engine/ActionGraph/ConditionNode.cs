namespace Oblelin.Engine.ActionGraph
{
    /// <summary>
    /// A node that evaluates to true or false.
    /// </summary>
    [NodeColor(0.44f, 0.37f, 0, 1)]
    public abstract class ConditionNode : Node
    {
        #region Public Methods
        /// <summary>
        /// May be called many times per run, and some conditions change game state as a side
        /// effect.
        /// </summary>
        public abstract bool Evaluate();
        #endregion
    }
}
