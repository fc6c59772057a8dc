/*
 * Adds the inherited Hash to the trigger's flag set when Value is true and removes it when false,
 * finishing in one call.
 */
using System;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class SetFlagTriggerAction : BaseFlagTriggerAction
    {
        public override bool Run(Trigger trigger)
        {
            if (Value)
            {
                trigger.Flags.Add(Hash);
            }
            else
            {
                trigger.Flags.Remove(Hash);
            }

            return false;
        }
    }
}
