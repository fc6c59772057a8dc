/*
 * Trap trigger action with Init, Begin, Run (which returns bool), End and Destroy, each passed the
 * Trigger.
 */
namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    public interface ITriggerAction: ITriggerData
    {
        public void Init(Trigger trigger);
        public void Begin(Trigger trigger);
        public void End(Trigger trigger);
        public bool Run(Trigger trigger);
        public void Destroy(Trigger trigger);
    }
}
