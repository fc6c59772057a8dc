namespace I2.Loc.Game.Combat.Scripts.UI
{
    /// <summary>
    /// The stat an entry describes; the name is part of its localization term.
    /// </summary>
    public enum UiDataKey
    {
        EQUIPMENT_TYPE,
        SECONDARY_DESCRIPTION,
    }
}
