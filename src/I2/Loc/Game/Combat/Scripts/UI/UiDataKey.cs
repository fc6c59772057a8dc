namespace I2.Loc.Game.Combat.Scripts.UI
{
    /// <summary>
    /// Key of a UI data entry; the stat localization key is built from the value's name.
    /// </summary>
    public enum UiDataKey
    {
        EQUIPMENT_TYPE,
        SECONDARY_DESCRIPTION
    }
}
