/*
 * Sums a float modifier of component type U over every research entity that is marked done and
 * carries U. Static fields of a generic class are separate for each type argument, so each U has
 * its own query wrapper, built from the factory delegate. GetModifier copies the matching
 * components into a temporary array, adds up their values and disposes the array. With no
 * completed research holding U, the result is 0.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Research.UnlockRequirement;
using Unity.Collections;
using Unity.Entities;

namespace Oblelin.Game.Research
{
    public static class ResearchEffectGetter<U> where U : struct, IComponentData, IValueGetter<float>
    {
        static EntityQueryWrapper m_queryWrapper = new EntityQueryWrapper(() =>
        {
            return ECS.EntityManager.CreateEntityQuery(
                ComponentType.ReadOnly<ResearchComponent>(),
                ComponentType.ReadOnly<ResearchDoneComponent>(),
                ComponentType.ReadOnly<U>()
            );
        });

        public static float GetModifier()
        {
            var result = 0f;
            var comps = m_queryWrapper.Query.ToComponentDataArray<U>(Allocator.TempJob);
            for (int i = 0; i < comps.Length; i++)
            {
                result += comps[i].Value;
            }
            comps.Dispose();
            return result;
        }
    }
}
