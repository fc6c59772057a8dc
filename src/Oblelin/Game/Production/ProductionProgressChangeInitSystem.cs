/*
 * A system in ProductionSystemGroup that creates, once at system creation, a query for entities
 * with ProductionCountComponent but no ProductionProgressChangeComponent, along with a profiler
 * marker. The query is built by a static method, so any system can build the same match from its
 * own context.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using Unity.Profiling;

namespace Oblelin.Game.Production
{
    [UpdateInGroup(typeof(ProductionSystemGroup))]
    public partial class ProductionProgressChangeInitSystem : MainThreadSystemBase
    {
        private EntityQuery m_query;
        
        private ProfilerMarker m_profilerMarker;

        protected override void OnCreateForCompiler()
        {
            base.OnCreateForCompiler();
            m_query = CreateQuery(this);
            m_profilerMarker = new ProfilerMarker("OnUpdate_LambdaJob0");
        }

        public static EntityQuery CreateQuery(ComponentSystemBase componentSystem)
        {
            var entityQueryDesc0 = new EntityQueryDesc();
            entityQueryDesc0.All = new ComponentType[]{ComponentType.ReadOnly<ProductionCountComponent>()
            };
            // Excluding ProductionProgressChangeComponent limits the match to counted productions
            // that do not yet carry a progress change.
            entityQueryDesc0.None = new ComponentType[]{ComponentType.ReadWrite<ProductionProgressChangeComponent>()
            };
            var entityQueryDescArray = new EntityQueryDesc[]{entityQueryDesc0};
            var query = componentSystem.GetEntityQuery(entityQueryDescArray);
            return query;
        }
    }
}
