/*
 * Attack drone actions: three combat actions first, then model actions starting at value 3.
 */
namespace Game.Combat.Scripts.Skills
{
    public enum AttackDroneAction
    {
        SHOOT,
        RESET_SHOOT_COOLDOWN,
        DIE,

        ACTIVATE_MODEL,
        DEACTIVATE_MODEL,
        INSTANTIATE_MODEL,
        RESET_LOOK_AT,
    }
}
