namespace Oblelin.Game.BaseCamp
{
    using System;
    using Oblelin.Game.BaseCamp.BasePlanning;
    using Unity.Collections;
    using Unity.Entities;

    public partial class RecalculateAuraOnBuildingRelocate
    {
        /// <summary>
        /// The relocated building takes its auras along and receives others' at its new place, so
        /// every building holding an activity list, a quality list or a value is flagged again.
        /// </summary>
        private void OnBuildingRelocated(Entity relocatedBuilding)
        {
            FlagAll(ComponentType.ReadOnly<ActivityComponent>(), UpdateActivityList);
            FlagAll(ComponentType.ReadOnly<QualityProviderBufferElement>(), UpdateQualityList);
            FlagAll(ComponentType.ReadOnly<AccumulatedValueComponent>(), UpdateValue);
        }

        private void FlagAll(ComponentType componentType, Action<Entity> flag)
        {
            using (var entities = EntityManager.CreateEntityQuery(componentType).ToEntityArray(Allocator.Temp))
            {
                for (int i = 0; i < entities.Length; i++)
                {
                    flag(entities[i]);
                }
            }
        }
    }
}
