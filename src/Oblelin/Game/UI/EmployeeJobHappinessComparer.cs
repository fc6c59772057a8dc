/*
 * Estimates how an employee's happiness would change in the given job slot. It returns target
 * minus current happiness and reports current divided by target as the ratio, which the base class
 * uses to classify the change.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Unity.Entities;

namespace Oblelin.Game.UI
{
    public class EmployeeJobHappinessComparer : HappinessComparer<JobSlotReference>
    {
        protected override float CompareHappiness(Entity character, JobSlotReference compareData, out float ratio)
        {
            float currentHappiness = ECS.Get<HappinessComponent>(character).Value;
            float targetHappiness = HappinessUtils.CalculateTargetHappiness(character, compareData);

            ratio = currentHappiness / targetHappiness;
            return targetHappiness - currentHappiness;
        }
    }
}
