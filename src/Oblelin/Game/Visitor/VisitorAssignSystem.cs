/*
 * Matches housing-needy visitors to free rooms. A free room has no tenant and is not
 * employee-only. RequireForUpdate skips the update unless both queries have matches. Rooms are
 * sorted best quality first. Each visitor, in the order set by the wealth comparer, takes the
 * first remaining room whose quality does not exceed their wealth, which is the best room they can
 * afford. The room then gets a TenantComponent. The visitor gets a LivingComponent pointing at the
 * room and its parent building, loses HousingNeedComponent, and FOUND_HOUSE is dispatched.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Character;
using Oblelin.Game.Visitor.Needs;
using Game.Visitor.Scripts;
using Unity.Collections;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

namespace Oblelin.Game.Visitor
{
    public class VisitorAssignSystem : SystemBase
    {
        private EntityQuery m_roomQuery;
        private EntityQuery m_visitorsQuery;


        protected override void OnCreate()
        {
            base.OnCreate();
            var roomQuery = new EntityQueryDesc
            {
                None = new ComponentType[]
                {
                    ComponentType.ReadOnly<TenantComponent>(),
                    ComponentType.ReadOnly<EmployeeOnlyComponent>()
                },
                All = new ComponentType[] { ComponentType.ReadOnly<RoomComponent>() }
            };

            // Free rooms: they carry RoomComponent but neither TenantComponent nor
            // EmployeeOnlyComponent.
            m_roomQuery = GetEntityQuery(roomQuery);

            var visitorsQuery = new EntityQueryDesc
            {
                None = new ComponentType[]
                {
                    ComponentType.ReadOnly<LivingComponent>(),
                    ComponentType.ReadOnly<NonresidentComponent>()
                },
                All = new ComponentType[]
                {
                    ComponentType.ReadOnly<VisitorTagComponent>(),
                    ComponentType.ReadOnly<HousingNeedComponent>(),
                    ComponentType.ReadOnly<UnityInstanceComponent>()
                }
            };

            // Visitors needing housing: they have the tag, HousingNeedComponent and
            // UnityInstanceComponent, and are neither housed nor marked nonresident.
            m_visitorsQuery = GetEntityQuery(visitorsQuery);

            // OnUpdate runs only when both queries match at least one entity.
            RequireForUpdate(m_roomQuery);
            RequireForUpdate(m_visitorsQuery);
        }

        protected override void OnUpdate()
        {
            var rooms = m_roomQuery.ToEntityArray(Allocator.TempJob);
            // After this sort, index 0 holds the highest-quality room.
            rooms.Sort(new RoomQualityComparer { EntityManager = EntityManager });
            // Assigned rooms are removed from this managed copy, leaving the sorted native array
            // untouched until it is disposed.
            var unassignedRooms = new List<Entity>(rooms);

            var visitors = m_visitorsQuery.ToEntityArray(Allocator.TempJob);
            visitors.Sort(new VisitorWealthComparer() { EntityManager = EntityManager });

            for (int i = 0; i < visitors.Length; i++)
            {
                var visitor = visitors[i];
                var wealth = EntityManager.GetComponentData<WealthComponent>(visitor);

                // The scan runs from best to worst room. For example, with rooms of quality [8, 5,
                // 2] and a visitor of wealth 6, the 8 is skipped, the 5 is taken, and the list
                // becomes [8, 2].
                for (int j = 0; j < unassignedRooms.Count; j++)
                {
                    var room = unassignedRooms[j];
                    var quality = EntityManager.GetComponentData<QualityComponent>(room);
                    // Every scanned room must have a Parent component; its value becomes the
                    // visitor's LivingAt building.
                    var parentComponent = EntityManager.GetComponentData<Parent>(room);

                    if (wealth.Value >= quality.Value)
                    {
                        // These structural changes are safe here because rooms and visitors were
                        // copied into arrays before the loop.
                        EntityManager.AddComponentData(room, new TenantComponent { Tenant = visitor });
                        EntityManager.AddComponentData(visitor, new LivingComponent { LivingAt = parentComponent.Value, LivingAtRoom = room });
                        EntityManager.RemoveComponent<HousingNeedComponent>(visitor);
                        EventBus.Dispatch(VisitorEvents.FOUND_HOUSE, visitor);

                        // The break ends the scan right after removal, so the index shift caused
                        // by RemoveAt never affects later iterations for this visitor.
                        unassignedRooms.RemoveAt(j);
                        break;
                    }
                }
            }

            rooms.Dispose();
            visitors.Dispose();
        }

        private struct RoomQualityComparer : IComparer<Entity>
        {
            public EntityManager EntityManager;

            public int Compare(Entity x, Entity y)
            {
                var qualityX = EntityManager.GetComponentData<QualityComponent>(x);
                var qualityY = EntityManager.GetComponentData<QualityComponent>(y);
                
                // Negating CompareTo sorts in descending order. For example, with qualities 3 and
                // 7, CompareTo is negative, the negation makes it positive, and 7 sorts first.
                return -qualityX.Value.CompareTo(qualityY.Value);
            }
        }
    }
}
