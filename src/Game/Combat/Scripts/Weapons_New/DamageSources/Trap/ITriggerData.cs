/*
 * Empty marker interface; it declares no members for implementers.
 */
namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    public interface ITriggerData
    {
    }
}
