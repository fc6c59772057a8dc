namespace Game.Combat.Scripts.Weapons_New.Weapons.Shooter
{
    /// <summary>
    /// Shooter state: idle, firing or blocked.
    /// </summary>
    public enum ShooterAction
    {
        NONE,
        ACTIVE,
        BLOCKED
    }
}
