/*
 * Static housing helpers built around two links: a room carries TenantComponent pointing at its
 * employee, and the employee carries LivingComponent pointing back at the room and its parent
 * building. Assigning and removing keep both sides in step, swap HousingNeedComponent on whoever
 * gains or loses a home, and broadcast an assign or remove event. Shared entity queries expose
 * employee-only rooms (all, empty and occupied) and employees or visitors without a home. The
 * remaining methods read the links.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Visitor.Needs;
using Oblelin.Engine.Events;
using Unity.Collections;
using Unity.Entities;
using Unity.Transforms;

namespace Oblelin.Game.BaseCamp
{
    public static class HousingHelper
    {
        #region Queries
        /// <summary>
        /// Rooms marked employee-only count as shelters; the empty and occupied variants below
        /// split them by TenantComponent.
        /// </summary>
        private static EntityQueryDesc ShelterQueryDescriptor => new()
        {
            All = new ComponentType[]
            {
                ComponentType.ReadOnly<RoomComponent>(),
                ComponentType.ReadOnly<EmployeeOnlyComponent>()
            }
        };

        private static EntityQueryDesc EmptyShelterQueryDescriptor => new()
        {
            All = new ComponentType[]
            {
                ComponentType.ReadOnly<RoomComponent>(),
                ComponentType.ReadOnly<EmployeeOnlyComponent>()
            },
            None = new ComponentType[]
            {
                ComponentType.ReadOnly<TenantComponent>()
            }
        };
        
        private static EntityQueryDesc OccupiedShelterQueryDescriptor => new()
        {
            All = new ComponentType[]
            {
                ComponentType.ReadOnly<RoomComponent>(),
                ComponentType.ReadOnly<EmployeeOnlyComponent>(),
                ComponentType.ReadOnly<TenantComponent>()
            }
        };

        /// <summary>
        /// Homeless means having the tag but neither LivingComponent nor NonresidentComponent, so
        /// nonresidents are never counted.
        /// </summary>
        private static EntityQueryDesc HomelessEmployeesQueryDescriptor => new()
        {
            All = new ComponentType[]
            {
                ComponentType.ReadOnly<EmployeeTagComponent>(),
            },
            None = new ComponentType[]
            {
                ComponentType.ReadOnly<LivingComponent>(),
                ComponentType.ReadOnly<NonresidentComponent>()
            }
        };

        private static EntityQueryDesc HomelessVisitorQueryDescriptor => new()
        {
            All = new ComponentType[]
            {
                ComponentType.ReadOnly<VisitorTagComponent>(),
            },
            None = new ComponentType[]
            {
                ComponentType.ReadOnly<LivingComponent>(),
                ComponentType.ReadOnly<NonresidentComponent>()
            }
        };
        
        /// <summary>
        /// Each wrapper is given a lambda that builds its query from a descriptor; the descriptor
        /// properties create a new EntityQueryDesc on every access.
        /// </summary>
        private static EntityQueryWrapper m_shelters = new (()=> ECS.GetEntityQuery(ShelterQueryDescriptor),"/builds/team-belradex/production/X23/Assets/Game/General/Scripts/Building/HousingHelper.cs",12);
        private static EntityQueryWrapper m_emptyShelters = new (()=> ECS.GetEntityQuery(EmptyShelterQueryDescriptor),"/builds/team-belradex/production/X23/Assets/Game/General/Scripts/Building/HousingHelper.cs",13);
        private static EntityQueryWrapper m_occupiedShelters = new (()=> ECS.GetEntityQuery(OccupiedShelterQueryDescriptor),"/builds/team-belradex/production/X23/Assets/Game/General/Scripts/Building/HousingHelper.cs",14);
        private static EntityQueryWrapper m_homelessEmployees = new (()=> ECS.GetEntityQuery(HomelessEmployeesQueryDescriptor),"/builds/team-belradex/production/X23/Assets/Game/General/Scripts/Building/HousingHelper.cs",15);
        private static EntityQueryWrapper m_homelessVisitors = new (()=> ECS.GetEntityQuery(HomelessVisitorQueryDescriptor),"/builds/team-belradex/production/X23/Assets/Game/General/Scripts/Building/HousingHelper.cs",16);

        public static EntityQuery Shelters => m_shelters.Query;
        public static EntityQuery EmptyShelters => m_emptyShelters.Query;
        public static EntityQuery OccupiedShelters => m_occupiedShelters.Query;
        public static EntityQuery HomelessEmployees => m_homelessEmployees.Query;
        public static EntityQuery HomelessVisitors => m_homelessVisitors.Query;

        #endregion
        
        #region Assigning
        
        public static void AssignEmployeeToHouse(EmployeeHousingAssignData data)
        {
            // An occupied room is taken over: the previous tenant is made homeless and the room's
            // TenantComponent is overwritten with the new employee.
            if (ECS.Has<TenantComponent>(data.Room))
            {
                //Remove previous tenant
                Entity previousTenant = ECS.Get<TenantComponent>(data.Room).Tenant;
                ECS.Remove<LivingComponent>(previousTenant);
                ECS.Add<HousingNeedComponent>(previousTenant);
                
                ECS.Set(data.Room,new TenantComponent(){Tenant = data.Employee});
            }
            else
            {
                ECS.Add(data.Room,new TenantComponent(){Tenant = data.Employee});   
            }

            // The room's Parent is the building stored in LivingComponent.LivingAt.
            Entity buildingEntity = ECS.Get<Parent>(data.Room).Value;

            // Any earlier room of this employee is vacated before the new LivingComponent is
            // added; in the reverse order, the removal would strip the component just added.
            if (ECS.Has<LivingComponent>(data.Employee))
            {
                RemoveEmployeeFromRoom(ECS.Get<LivingComponent>(data.Employee).LivingAtRoom);
            }
            ECS.Add(data.Employee, new LivingComponent { LivingAt = buildingEntity, LivingAtRoom = data.Room});
            // The need tag is cleared last, after any removal above has re-added it.
            ECS.Remove<HousingNeedComponent>(data.Employee);
            EventBus.Broadcast(VisitorEvents.EMPLOYEE_HOUSING_ASSIGN,data,data.Room);
        }
        
        public static void AutoAssignEmployee(Entity employee)
        {
            // Does nothing when no empty shelter exists; otherwise the first entity in the query's
            // array is used, with no ranking among rooms.
            if (!EmptyShelters.IsEmpty)
            {
                // The temporary array is disposed by the using block once the assignment returns.
                using (NativeArray<Entity> array = EmptyShelters.ToEntityArray(Allocator.TempJob))
                {
                    AssignEmployeeToHouse(new EmployeeHousingAssignData()
                    {
                        Employee = employee,
                        Room = array[0]
                    });
                }
            }
        }
        
        #endregion
        
        #region Removing
        
        public static void RemoveEmployeeFromRoom(Entity roomEntity)
        {
            // A room without a tenant is left untouched and no event is sent.
            if(!ECS.Has<TenantComponent>(roomEntity))
                return;
            
            EmployeeHousingAssignData data = new()
            {
                Employee = Entity.Null,
                Room = roomEntity
            };
            
            // If the stored tenant is Entity.Null, the room is still cleared and the event is
            // broadcast with a Null employee.
            Entity tenant = ECS.Get<TenantComponent>(roomEntity).Tenant;
            if (tenant != Entity.Null)
            {
                data.Employee = tenant;
                ECS.Remove<LivingComponent>(tenant);
                ECS.Add<HousingNeedComponent>(tenant);
            }
            
            ECS.Remove<TenantComponent>(roomEntity);
            EventBus.Broadcast(VisitorEvents.EMPLOYEE_HOUSING_REMOVE,data,data.Room);
        }

        #endregion

        /// <summary>
        /// Counts the building's ChildEntityGroup entries that are rooms, and among those the ones
        /// with a tenant. For example, children [room with tenant, empty room, non-room] give rooms
        /// = 2 and tenant = 1.
        /// </summary>
        public static void GetCurrentState(Entity building, out int tenant, out int rooms)
        {
            var children = ECS.GetDynamicBuffer<ChildEntityGroup>(building);
            rooms = 0;
            tenant = 0;
            for (int i = 0; i < children.Length; i++)
            {
                if(!ECS.Has<RoomComponent>(children[i]))
                    continue;
                rooms++;
                if(ECS.Has<TenantComponent>(children[i]))
                    tenant++;
            }
        }
        
        public static bool TryGetTenant(Entity roomEntity, out Entity tenant)
        {
            if (ECS.Has<TenantComponent>(roomEntity))
            {
                tenant = ECS.Get<TenantComponent>(roomEntity).Tenant;
                return true;
            }

            tenant = Entity.Null;
            return false;
        }
        
        /// <summary>
        /// Returns the room the employee lives in, not the building; returns false with Entity.Null
        /// when the employee has no LivingComponent.
        /// </summary>
        public static bool TryGetEmployeeShelter(Entity employee, out Entity shelter)
        {
            if (ECS.Has<LivingComponent>(employee))
            {
                shelter = ECS.Get<LivingComponent>(employee).LivingAtRoom;
                return true;
            }

            shelter = Entity.Null;
            return false;
        }

        public static Entity GetRoomBuilding(Entity room)
        {
            return ECS.Get<Parent>(room).Value;
         }
        
        /// <summary>
        /// Does nothing for an employee without a LivingComponent; otherwise the room is vacated
        /// through RemoveEmployeeFromRoom, which also re-adds the housing need.
        /// </summary>
        public static void RemoveEmployeeFromShelter(Entity employee)
        {
            if(TryGetEmployeeShelter(employee,out Entity shelter))
                RemoveEmployeeFromRoom(shelter); 
        }

    }
}
