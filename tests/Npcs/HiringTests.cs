using System.Linq;
using Game.Character.Scripts.Level;
using Game.Character.Scripts.Mastery;
using Oblelin.Game.Character;
using Oblelin.Engine;
using Game.Outposts.Scripts.Visitors.VisitorGenerator;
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
        private static int Weapons() =>
            InventorySystem.Instance.GetStorage(StorageType.Warehouse).GetQuantity(i => i.Config is EquipmentItemConfig);

        /// <summary>
        /// The office built from the build menu's operation category (key 7), for the wood it costs.
        /// </summary>
        internal static Entity Office()
        {
            Economy.Earn.Planks(1);
            return BuildMenu.Build(1, 7, 11f, 5f);
        }

        /// <summary>
        /// In the office's hiring window the player picks the first candidate the pick accepts and
        /// clicks the hire button, with the fee earned before; returns the one hired (none when no
        /// candidate is wanted).
        /// </summary>
        internal static Entity Hire(EmployeeHiringWindowUI window, System.Func<Entity, bool> wanted)
        {
            var candidates = (OblelinSelectionGroup)TestGame.Get(window.GetComponentInChildren<VisitorHiringUI>(), "m_candidateSelectionGroup");
            for (int i = 0; i < candidates.Count; i++)
            {
                Entity candidate = candidates[i].GetComponent<EntityNameView>().Data;
                if (wanted(candidate))
                {
                    candidates[i].OnClick.Invoke();
                    TestGame.Click(window, "VisitorHiring/HireButton");
                    return candidate;
                }
            }
            return Entity.Null;
        }

        private static float Attributes(Entity character)
        {
            CharacterAttributesComponent attributes = ECS.Get<CharacterAttributesComponent>(character);
            return EnumTraits<CharacterAttribute>.Values.Sum(a => attributes.Get(a));
        }

        private static bool[] Beds(DormitoryUI window) =>
            ((List<TenantUI>)TestGame.Get(window, "m_tenantUIList")).Take(4).Select(bed => bed.LinkedDispatcher.State.ContainsMask(UIEventMask.Custom1)).ToArray();

        /// <summary>
        /// A new game's base camp: the player builds the landing pad and the dormitory (two
        /// visitors' rooms and two staff rooms), the headquarters and a generator for its energy,
        /// and the office, from the build menu, and lands the day's ship; its two visitors are
        /// housed in the visitors' rooms, as the dormitory's console shows. The office's hiring
        /// window lists them; the one picked there is hired for its fee, earned at the depot, with
        /// the hire button and becomes an
        /// employee with its gun, moved to the staff room; its level up spends all its attribute
        /// points by its class's weights. When its ship leaves with the other, the
        /// employee stays, and the dormitory's console shows the staff room's bed alone taken.
        /// </summary>
        [Fact]
        public void ALandedVisitorHiredInTheOfficesWindowStaysHousedInTheDormitoryWhenItsShipLeaves()
        {
            using var game = new PlayedGame();
            Entity pad = VisitorShipTests.LandingPad();
            Entity dormitory = BuildMenu.Build(1, 8, 7f, 5f);
            Economy.Earn.Planks(2);
            BuildMenu.Build(1, 1, 3f, 9f);
            BuildMenu.Build(2, 1, 7f, 9f);
            Entity office = Office();
            Entity ship = VisitorShipTests.LandTheDaysShip(pad);
            Entity[] passengers = VisitorShipTests.Passengers(ship);
            PlayedGame.RunUntil(() => passengers.All(v => ECS.Has<LivingComponent>(v)));
            Assert.All(passengers, v => Assert.Equal(dormitory, ECS.Get<LivingComponent>(v).LivingAt));
            var dormitoryConsole = BuildMenu.Interact<OpenDormitoryUIExecutor>(dormitory);
            DormitoryUI beds = Hud.Window<DormitoryUI>();
            Assert.Equal(new[] { true, true, false, false }, Beds(beds));
            BuildMenu.Close(dormitoryConsole, beds);

            int weapons = Weapons();
            ulong fee = (ulong)ECS.Get<VisitorRecruitmentFeeComponent>(passengers[1]).RecruitmentFee;
            Economy.Earn.Money(fee);
            ulong money = MoneyHelper.CurrentMoney;
            var console = BuildMenu.Interact<OpenHiringUIInteractionExecutor>(office);
            EmployeeHiringWindowUI window = Hud.Window<EmployeeHiringWindowUI>();
            var candidates = (OblelinSelectionGroup)TestGame.Get(window.GetComponentInChildren<VisitorHiringUI>(), "m_candidateSelectionGroup");
            Assert.Equal(passengers.OrderBy(v => v.Index), Enumerable.Range(0, candidates.Count).Select(i => candidates[i].GetComponent<EntityNameView>().Data).OrderBy(v => v.Index));
            Entity visitor = Hire(window, v => v == passengers[1]);

            // The fee earned for it is spent; short of the other's, the player cannot hire it.
            Assert.Equal(money - fee, MoneyHelper.CurrentMoney);
            Assert.False(window.transform.Find("VisitorHiring/HireButton").GetComponent<OblelinButton>().Interactable);
            Assert.Equal(1, candidates.Count);
            Assert.True(ECS.Has<EmployeeTagComponent>(visitor) && ECS.Has<NewEmployeeTagComponent>(visitor) && ECS.Has<JobNeedComponent>(visitor));
            Assert.False(ECS.Has<VisitorTagComponent>(visitor) || ECS.Has<HasSpaceshipComponent>(visitor));
            Assert.DoesNotContain(visitor, VisitorShipTests.Passengers(ship));
            EquipmentBufferData gun = ECS.EntityManager.GetBuffer<EquipmentBufferData>(visitor)[(int)EquipmentSlot.PrimaryWeapon];
            Assert.NotEqual(ItemInstanceID.EmptyID, gun.ItemInstanceID);
            Assert.Equal(weapons + 1, Weapons());
            // Moved from the visitors' room to the staff's.
            Assert.Equal(dormitory, ECS.Get<LivingComponent>(visitor).LivingAt);
            Assert.True(ECS.Has<EmployeeOnlyComponent>(ECS.Get<LivingComponent>(visitor).LivingAtRoom));
            BuildMenu.Close(console, window);

            // The employee's level up, from the mastery points its work earns, spends all its
            // attribute points on its attributes by its class's weights.
            BaseLevelData level = ECS.GetObject<BaseLevelData>(visitor);
            (int levelBefore, float points, float attributes) = (level.Level, level.AttributePoints, Attributes(visitor));
            MasteryEvents.NONCOMBAT_MASTERY_POINTS_RECEIVED.Broadcast((visitor, NonCombatMasteryType.Research, 1000f), visitor);
            PlayedGame.RunUntil(() => !ECS.Has<UpdateStatsComponent>(visitor));
            Assert.True(level.Level > levelBefore && Attributes(visitor) > attributes);
            Assert.Equal(0, level.AttributePoints);
            Assert.Equal(attributes + points + (level.Level - levelBefore) * level.AttributePointsPerLevel, Attributes(visitor), 3);

            BuildMenu.NextDay();
            BuildMenu.NextDay();
            Assert.False(ship.Exists() || passengers[0].Exists());
            Assert.Equal(dormitory, ECS.Get<LivingComponent>(visitor).LivingAt);
            dormitoryConsole = BuildMenu.Interact<OpenDormitoryUIExecutor>(dormitory);
            beds = Hud.Window<DormitoryUI>();
            Assert.Equal(new[] { false, false, true, false }, Beds(beds));
            BuildMenu.Close(dormitoryConsole, beds);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The hiring cap is two: both visitors of the landed ship, hired in the office's window
        /// for the fees the depot's sales earned, are housed in the two staff rooms of the
        /// dormitory, which the headquarters' generator powers.
        /// </summary>
        [Fact]
        public void BothVisitorsOfTheLandedShipHiredAreHousedInTheDormitorysStaffRooms()
        {
            using var game = new PlayedGame();
            Entity pad = VisitorShipTests.LandingPad();
            Entity dormitory = BuildMenu.Build(1, 8, 7f, 5f);
            BuildMenu.Build(1, 1, 3f, 9f);
            BuildMenu.Build(2, 1, 7f, 9f);
            Entity office = Office();
            Entity[] passengers = VisitorShipTests.Passengers(VisitorShipTests.LandTheDaysShip(pad));
            Economy.Earn.Money((ulong)passengers.Sum(v => ECS.Get<VisitorRecruitmentFeeComponent>(v).RecruitmentFee));
            var console = BuildMenu.Interact<OpenHiringUIInteractionExecutor>(office);
            EmployeeHiringWindowUI window = Hud.Window<EmployeeHiringWindowUI>();
            Assert.Equal(passengers[0], Hire(window, v => v == passengers[0]));
            Assert.Equal(passengers[1], Hire(window, v => v == passengers[1]));
            BuildMenu.Close(console, window);

            Assert.All(passengers, v => Assert.True(ECS.Has<EmployeeTagComponent>(v) && ECS.Get<LivingComponent>(v).LivingAt == dormitory));
            Assert.All(passengers, v => Assert.True(ECS.Has<EmployeeOnlyComponent>(ECS.Get<LivingComponent>(v).LivingAtRoom)));
            Assert.NotEqual(ECS.Get<LivingComponent>(passengers[0]).LivingAtRoom, ECS.Get<LivingComponent>(passengers[1]).LivingAtRoom);
            var dormitoryConsole = BuildMenu.Interact<OpenDormitoryUIExecutor>(dormitory);
            DormitoryUI beds = Hud.Window<DormitoryUI>();
            Assert.Equal(new[] { false, false, true, true }, Beds(beds));
            BuildMenu.Close(dormitoryConsole, beds);
            PlayedGame.AssertCleanLog();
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
            Entity office = Office();
            var managementConsole = BuildMenu.Interact<OpenEmployeeManagementUIInteractionExecutor>(office);
            EmployeeManagementWindowUI management = Hud.Window<EmployeeManagementWindowUI>();
            Assert.Equal(office, ((EntityViewDispatcher)TestGame.Get(management, "m_buildingView")).Data);
            BuildMenu.Close(managementConsole, management);
            var hiringConsole = BuildMenu.Interact<OpenHiringUIInteractionExecutor>(office);

            EmployeeHiringWindowUI hiring = Hud.Window<EmployeeHiringWindowUI>();
            var header = (BuildingBasicInfoUI)TestGame.Get(hiring, "m_buildingInfoHeader");
            Assert.Equal(("0", "2"), (((TMPro.TMP_Text)TestGame.Get(header, "m_staffAmountText")).text, ((TMPro.TMP_Text)TestGame.Get(header, "m_maxStaffAmountText")).text));
            Assert.Equal(2, ((ListView)TestGame.Get(header, "m_staffSlotList")).Count);
            BuildMenu.Close(hiringConsole, hiring);
            PlayedGame.AssertCleanLog();
        }

    }
}
