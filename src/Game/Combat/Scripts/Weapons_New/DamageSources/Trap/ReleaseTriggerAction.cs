/*
 * Calls Release on the trigger and finishes in the same call by returning false.
 */
using System;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class ReleaseTriggerAction : BaseTriggerAction
    {
        public override bool Run(Trigger trigger)
        {
            trigger.Release();

            return false;
        }
    }
}
