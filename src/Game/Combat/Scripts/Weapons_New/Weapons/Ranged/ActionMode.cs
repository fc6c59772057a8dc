namespace Game.Combat.Scripts.Weapons_New.Weapons.Ranged
{
    /// <summary>
    /// Single shot per press or continuous fire while held.
    /// </summary>
    public enum ActionMode
    {
        SEMI,
        AUTO
    }
}
