/*
 * OnEntityExit destroys every entity of the exited zone that carries DestroyOnZoneUnloadComponent,
 * then removes PrevZoneComponent from the exiting entity.
 */
using Unity.Burst;
using Unity.Collections;
using Oblelin.Engine.GeneralECS.Common;
using System.Runtime.CompilerServices;
using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.ZoneManagement
{
    public partial class DestroyOnZoneUnloadSystem : SystemBase
    {

        protected override void OnCreate()
        {
            base.OnCreate();

            m_zoneEntitiesQuery = GetEntityQuery(
                ComponentType.ReadOnly<ZoneComponent>(),
                ComponentType.ReadOnly<DestroyOnZoneUnloadComponent>());

        }

        private void OnEntityExit(Entity entity, in ZoneComponent zone)
        {
            // The shared-component filter narrows the query to the exited zone's id, so entities
            // in other zones are untouched; the filter stays set on the query afterwards.
            m_zoneEntitiesQuery.SetSharedComponentFilter(new ZoneComponent() { Zone = zone.Zone });
            EntityManager.DestroyEntity(m_zoneEntitiesQuery);
            EntityManager.RemoveComponent<PrevZoneComponent>(entity);
        }


        EntityQuery m_zoneEntitiesQuery;
    }
}
