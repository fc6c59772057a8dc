    /// <summary>
    /// Two plain ordinal enums: activate versus deactivate, and five activity kinds.
    /// </summary>
    public enum ActivationActionType
    {
        Activate,
        Deactivate,
    }

    public enum Activity
    {
        Shopping,
        VisitingMuseum,
        Cantina,
        Gym,
        Arcade,
    }
