/*
 * Estimates how an employee's happiness would change if the employee moved into the shelter passed
 * as room. The happiness comparer base class then classifies the result.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Unity.Entities;
using Unity.Transforms;

namespace Oblelin.Game.UI
{
    public class EmployeeHousingHappinessComparer : HappinessComparer<Entity>
    {
        protected override float CompareHappiness(Entity character, Entity room, out float ratio)
        {
            HousingHelper.TryGetEmployeeShelter(character, out var baseShelter);

            // Each shelter is resolved to its parent room entity, and a shelter that does not
            // exist resolves to Entity.Null.
            var baseRoom =
                ECS.Exists(baseShelter) ? ECS.Get<Parent>(baseShelter).Value
                : Entity.Null;

            var newRoom =
                ECS.Exists(room) ? ECS.Get<Parent>(room).Value
                : Entity.Null;

            float currentHappiness = ECS.Get<HappinessComponent>(character).Value;
            float targetHappiness = HappinessUtils.CalculateTargetHappiness(character, newRoom);

            // For example, a current happiness of 60 and a target of 75 give a ratio of 0.8 and a
            // difference of 15.
            ratio = currentHappiness / targetHappiness;
            return targetHappiness - currentHappiness;

        }

    }
}
