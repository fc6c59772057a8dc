/*
 * Run returns true while the flag's presence on the trigger matches Value, and false once they
 * differ.
 */
using System;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class DelayFlagTriggerAction : BaseFlagTriggerAction
    {
        public override bool Run(Trigger trigger)
        {
            return Value == trigger.Flags.Contains(Hash);            
        }
    }
}
