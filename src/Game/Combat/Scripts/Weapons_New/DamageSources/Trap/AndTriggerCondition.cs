/*
 * Combines child conditions with logical AND and returns false at the first child that fails.
 */
using System;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class AndTriggerCondition : BaseTriggerMultipleCondition
    {
        public override bool Check(Trigger trigger)
        {
            // An empty Conditions list makes the loop run zero times, so the check passes.
            for (int i = Conditions.Count, j = 0; j < i; j++)
            {
                if (!Conditions[j].Check(trigger))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
