namespace Oblelin.Game.Missions
{
    /// <summary>
    /// Passed to the interaction-unavailable dialog graph as an int, so the order is part of the
    /// graph data.
    /// </summary>
    public enum ResourceNodeInteractionUnavailableReason
    {
        HarvestingLocked,
        ResearchNotResearched,
        NotEnoughAP
    }
}
