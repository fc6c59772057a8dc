/*
 * Trap trigger condition with a Check against the Trigger and a Reset.
 */
namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    public interface ITriggerCondition : ITriggerData
    {
        public bool Check(Trigger trigger);
        public void Reset();
    }
}
