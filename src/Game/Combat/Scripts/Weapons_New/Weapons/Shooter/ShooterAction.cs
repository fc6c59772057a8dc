namespace Game.Combat.Scripts.Weapons_New.Weapons.Shooter
{
    /// <summary>
    /// Shooter state: idle, firing, blocked, or disabled while on cooldown.
    /// </summary>
    public enum ShooterAction
    {
        NONE,
        ACTIVE,
        BLOCKED,
        DISABLED
    }
}
