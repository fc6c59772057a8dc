namespace Oblelin.Game.TurnReport
{
    /// <summary>
    /// Identifiers for the facilities where the base income is composed of
    /// </summary>
    public enum IncomeSourceType
    {
        /// <summary>
        /// Others is the last member and collects sources not listed.
        /// </summary>
        Cantina,
        Dormitory,
        Store,
        Others,
    }
}
