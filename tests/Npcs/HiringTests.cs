using System.Linq;
using Game.Combat.Scripts.Equipment.Base;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Oblelin.Game.Visitor.Needs;
using Unity.Entities;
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

        [Fact]
        public void DilemmaHireIsOneHireToo()
        {
            using var world = new NpcWorld();
            (Entity visitor, _) = LandedVisitor();

            EventBus.Dispatch(VisitorEvents.HIRE, (visitor, VisitorHireType.DilemmaMissionHire));

            Assert.True(ECS.Has<EmployeeTagComponent>(visitor));
            Assert.Equal(1, Weapons());
        }
    }
}
