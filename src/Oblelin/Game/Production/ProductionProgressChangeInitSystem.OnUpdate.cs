using Unity.Collections;
using Unity.Entities;

namespace Oblelin.Game.Production
{
    public partial class ProductionProgressChangeInitSystem
    {
        /// <summary>
        /// Gives each counted production that lacks one an empty progress-change component, so
        /// the running system can record each day's transfer on it.
        /// </summary>
        protected override void OnUpdate()
        {
            using (m_profilerMarker.Auto())
            {
                using (var entities = m_query.ToEntityArray(Allocator.TempJob))
                {
                    for (int i = 0; i < entities.Length; i++)
                    {
                        EntityManager.AddComponent<ProductionProgressChangeComponent>(entities[i]);
                    }
                }
            }
        }
    }
}
