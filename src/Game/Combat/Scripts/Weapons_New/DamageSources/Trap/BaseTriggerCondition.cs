/*
 * Base for trigger conditions. Check must be implemented, and Reset defaults to doing nothing.
 */
using System;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public abstract class BaseTriggerCondition : ITriggerCondition
    {
        public abstract bool Check(Trigger trigger);

        public virtual void Reset()
        {
        }
    }
}
