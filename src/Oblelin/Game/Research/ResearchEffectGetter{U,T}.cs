/*
 * Adds up research bonuses of one kind. GetModifier reads every U component on research entities
 * that also carry ResearchDoneComponent, and sums the Value of those whose Type equals the
 * requested enum value. The entity query is built from a factory delegate and kept in a static
 * field, so each U, T pairing has its own query.
 */
using System;
using System.Collections.Generic;
using Oblelin.Game.CommonECS;
using Oblelin.Game.Research.UnlockRequirement;
using Unity.Collections;
using Unity.Entities;
using Oblelin.Engine.GeneralECS.Common;

namespace Oblelin.Game.Research
{
    using static Oblelin.Engine.GeneralECS.Common.ECS;

    public static class ResearchEffectGetter<U, T>
        where U : struct, IComponentData, IValueGetter<float>, ITypeGetter<T>
        where T : Enum
    {
        /// <summary>
        /// Returns 0 when no finished research carries a matching U. Example: two done researches
        /// with the requested Type and values 0.1 and 0.15 give 0.25.
        /// </summary>
        public static float GetModifier(T type)
        {
            float modifier = 0.0f;
            var allComponents = m_queryWrapper.Query.ToComponentDataArray<U>(Allocator.Temp);
            for (int i = 0; i < allComponents.Length; i++)
            {
                // EqualityComparer is used because == is not available on the generic enum T.
                if (EqualityComparer<T>.Default.Equals(allComponents[i].Type, type))
                    modifier += allComponents[i].Value;
            }

            // The Temp array is released before the sum is returned.
            allComponents.Dispose();

            return modifier;
        }

        private static EntityQueryWrapper m_queryWrapper = new(() =>
                                                                   ECS.EntityManager.CreateEntityQuery(
                                                                                                   ComponentType
                                                                                                      .ReadOnly<ResearchComponent>(),
                                                                                                   ComponentType
                                                                                                      .ReadOnly<
                                                                                                           ResearchDoneComponent>(),
                                                                                                   ComponentType
                                                                                                      .ReadOnly<
                                                                                                           U>()));
    }
}
