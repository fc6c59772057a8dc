using System.Linq;
using Game.Combat.Scripts.Equipment.Base;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Oblelin.Game.Visitor.Needs;
using Unity.Entities;
using System.Collections.Generic;
using Engine.GeneralECS.Runtime.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Building;
using Oblelin.Game.Energy;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.UI;
using Oblelin.Tests.Framework;
using Oblelin.Tests.BaseBuilding;
using Oblelin.Tests.SaveLoad;
using Xunit;

namespace Oblelin.Tests.Npcs
{
    public class HiringTests
    {
        /// <summary>
        /// A visitor of a landed ship, with the warehouse a new game has.
        /// </summary>
        private static (Entity visitor, Entity ship) LandedVisitor()
        {
            var inventory = InventorySystem.Instance;
            inventory.AddStorage(StorageType.Warehouse, inventory.CreateStorage(StorageType.Warehouse, 100));
            NpcWorld.NextDay();
            var query = NpcWorld.EntityManager.CreateEntityQuery(typeof(SpaceshipTagComponent));
            Entity ship = query.GetSingletonEntity();
            Entity pad = NpcWorld.EntityManager.CreateEntity();
            NpcWorld.EntityManager.AddComponentObject(pad, new UnityEngine.GameObject("LandingPad").AddComponent<LandingPadLogic>());
            LandingPadManager.Instance.TryAcceptShips(new[] { ship });
            TestGame.RunFrames();
            return (NpcWorld.EntityManager.GetBuffer<PassengerComponent>(ship)[0].Passenger, ship);
        }

        private static int Weapons() =>
            InventorySystem.Instance.GetStorage(StorageType.Warehouse).GetQuantity(i => i.Config is EquipmentItemConfig);

        [Fact]
        public void HiredVisitorBecomesAnEmployeeWithItsGunAndStaysWhenItsShipLeaves()
        {
            using var world = new NpcWorld();
            (Entity visitor, Entity ship) = LandedVisitor();

            EventBus.Dispatch(VisitorEvents.HIRE, (visitor, VisitorHireType.EmployeeConsoleHire));

            Assert.True(ECS.Has<EmployeeTagComponent>(visitor) && ECS.Has<NewEmployeeTagComponent>(visitor) && ECS.Has<JobNeedComponent>(visitor));
            Assert.False(ECS.Has<VisitorTagComponent>(visitor) || ECS.Has<HasSpaceshipComponent>(visitor));
            Assert.DoesNotContain(visitor, NpcWorld.EntityManager.GetBuffer<PassengerComponent>(ship).AsNativeArray().ToArray().Select(p => p.Passenger));
            EquipmentBufferData gun = NpcWorld.EntityManager.GetBuffer<EquipmentBufferData>(visitor)[(int)EquipmentSlot.PrimaryWeapon];
            Assert.NotEqual(ItemInstanceID.EmptyID, gun.ItemInstanceID);
            Assert.Equal(1, Weapons());

            NpcWorld.NextDay();
            NpcWorld.NextDay();
            Assert.False(ship.Exists());
            Assert.True(visitor.Exists());
            Assert.DoesNotContain("Exception:", TestGame.Log);
        }

        /// <summary>
        /// A new game's base camp: the player builds the office from the build menu; its hiring
        /// console's window heads with the office's staff, none of its two job slots taken; its
        /// management console's window shows the office.
        /// </summary>
        [Fact]
        public void TheOfficeBuiltFromTheBuildMenuOpensTheHiringAndManagementWindows()
        {
            using var game = new PlayedGame();
            InventorySystem.Instance.GetStorage(StorageType.Warehouse).Add(new ItemQuantity(new Oblelin.Engine.Database.ConfigId { m_high = 12, m_low = 10 }, 1));
            Entity office = BuildMenu.Build(1, 7, 3f, 5f);
            var hiringConsole = BuildMenu.Interact<OpenHiringUIInteractionExecutor>(office);

            EmployeeHiringWindowUI hiring = Hud.Window<EmployeeHiringWindowUI>();
            var header = (BuildingBasicInfoUI)TestGame.Get(hiring, "m_buildingInfoHeader");
            Assert.Equal(("0", "2"), (((TMPro.TMP_Text)TestGame.Get(header, "m_staffAmountText")).text, ((TMPro.TMP_Text)TestGame.Get(header, "m_maxStaffAmountText")).text));
            Assert.Equal(2, ((ListView)TestGame.Get(header, "m_staffSlotList")).Count);
            BuildMenu.Close(hiringConsole, hiring);
            var managementConsole = BuildMenu.Interact<OpenEmployeeManagementUIInteractionExecutor>(office);
            EmployeeManagementWindowUI management = Hud.Window<EmployeeManagementWindowUI>();
            Assert.Equal(office, ((EntityViewDispatcher)TestGame.Get(management, "m_buildingView")).Data);
            BuildMenu.Close(managementConsole, management);
            PlayedGame.AssertCleanLog();
        }

        [Fact]
        public void TheDormitorysConsoleShowsItsBedsAndWhoSleepsInThem()
        {
            using var world = new NpcWorld();
            using var hud = new Hud();
            // The bed's price is the player's service price.
            ECS.EntityManager.AddComponentObject(world.Player, new Oblelin.Game.Character.CombatStatsComponent());
            Entity dormitory = Building();
            ECS.EntityManager.AddComponent<HasChildrenComponent>(dormitory);
            ECS.Add(dormitory, new HousingComponent { BasicPrice = 10 });
            ECS.Add(dormitory, new EnergySupplyRateComponent { Value = 1 });
            DynamicBuffer<ChildEntityGroup> rooms = ECS.EntityManager.AddBuffer<ChildEntityGroup>(dormitory);
            Entity taken = Room(dormitory);
            Entity free = Room(dormitory);
            ECS.Add(taken, new TenantComponent { Tenant = NpcWorld.Employee() });
            rooms = ECS.GetDynamicBuffer<ChildEntityGroup>(dormitory);
            rooms.Add(new ChildEntityGroup { Value = taken });
            rooms.Add(new ChildEntityGroup { Value = free });
            hud.Interact<OpenDormitoryUIExecutor>(dormitory, BuildingConsoleType.Dormitory);

            DormitoryUI window = Hud.Window<DormitoryUI>();
            var beds = (List<TenantUI>)TestGame.Get(window, "m_tenantUIList");
            Assert.Equal(new[] { true, false, false }, beds.Take(3).Select(bed => bed.LinkedDispatcher.State.ContainsMask(UIEventMask.Custom1)));
            hud.Close(window);
        }

        private static Entity Building()
        {
            Entity building = ECS.EntityManager.CreateEntity(typeof(QualityComponent));
            ECS.AddShared(building, new ConfigComponent { Value = UnityEngine.ScriptableObject.CreateInstance<BuildingConfig>() });
            return building;
        }

        private static Entity Room(Entity building)
        {
            Entity room = ECS.EntityManager.CreateEntity(typeof(RoomComponent), typeof(QualityComponent));
            ECS.Add(room, new Unity.Transforms.Parent { Value = building });
            return room;
        }
    }
}
