namespace Game.Combat.Scripts.Weapons_New.Weapons.Ranged
{
    /// <summary>
    /// Single shot per press or continuous fire while held; HOLD allows an action only after a new
    /// press since the last reset.
    /// </summary>
    public enum ActionMode
    {
        SEMI,
        AUTO,
        HOLD
    }
}
