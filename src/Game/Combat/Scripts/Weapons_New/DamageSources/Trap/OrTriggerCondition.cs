/*
 * Passes if any child condition passes. Conditions are checked in order, stopping at the first
 * true; an empty list gives false.
 */
using System;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class OrTriggerCondition : BaseTriggerMultipleCondition
    {
        public override bool Check(Trigger trigger)
        {
            for (int i = Conditions.Count, j = 0; j < i; j++)
            {
                if (Conditions[j].Check(trigger))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
