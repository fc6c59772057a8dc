/*
 * Base for trigger actions. Run must be implemented, while Init, Begin, End and Destroy default to
 * doing nothing, so subclasses override only the hooks they need.
 */
using System;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public abstract class BaseTriggerAction : ITriggerAction
    {
        public abstract bool Run(Trigger trigger);

        public virtual void Init(Trigger trigger)
        {
        }

        public virtual void Begin(Trigger trigger)
        {
        }

        public virtual void End(Trigger trigger)
        {
        }

        public virtual void Destroy(Trigger trigger)
        {
        }
    }
}
