using System.Linq;
using Game.CrewExpedition;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Character;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Unity.Entities;
using Oblelin.Engine.UI;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.UI;
using Oblelin.Game.UI.CrewExpedition;
using Oblelin.Tests.Framework;
using Oblelin.Tests.BaseBuilding;
using Oblelin.Tests.SaveLoad;
using Xunit;

namespace Oblelin.Tests.Npcs
{
    public class CrewExpeditionTests
    {
        /// <summary>
        /// The day's offer (the shipped survey wants a Security and a Science employee) with the
        /// crew picked in the given order, as the expedition window fills it.
        /// </summary>
        private static CrewExpeditionMissionDataPack Offer(params Entity[] crew)
        {
            NpcWorld.NextDay();
            CrewExpeditionMissionDataPack offer = Assert.Single(CrewExpeditionMissionHelper.GetAvailableMissions());
            var members = CrewExpeditionMissionHelper.GetAllEmployee();
            offer.CrewMemberList = crew.Select(e => members.Single(m => m.MemberEntity == e)).ToList();
            return offer;
        }

        private static (Entity security, Entity scientist) Crew()
        {
            Entity security = NpcWorld.Employee();
            Entity scientist = NpcWorld.Employee();
            ECS.Set(security, new CharacterArchetypeComponent { Archetype = CharacterAttribute.Security });
            ECS.Set(scientist, new CharacterArchetypeComponent { Archetype = CharacterAttribute.Science });
            return (security, scientist);
        }

        /// <summary>
        /// The landed ships' visitors hired in the office's window until the staff holds one of
        /// each archetype asked for: the fees first earned at the depot (a new game's visitors are
        /// of the player's first level), then each second day the player lands the day's ship (the
        /// one before has left the pad) and hires the candidates of an archetype still missing.
        /// </summary>
        internal static Entity[] HireStaff(Entity pad, Entity office, params CharacterAttribute[] archetypes)
        {
            EconomyConfig economy = SingletonScriptableObject<EconomyConfig>.Instance;
            Economy.Earn.Money((ulong)(archetypes.Length * (economy.BasicHireFee + economy.HireFeePerLevel)));
            var staff = new Entity[archetypes.Length];
            int Slot(Entity visitor) => System.Array.IndexOf(archetypes, ECS.Get<CharacterArchetypeComponent>(visitor).Archetype);
            for (int ship = 0; ship < 12 && staff.Contains(Entity.Null); ship++)
            {
                VisitorShipTests.LandTheDaysShip(pad);
                var console = BuildMenu.Interact<OpenHiringUIInteractionExecutor>(office);
                EmployeeHiringWindowUI window = Hud.Window<EmployeeHiringWindowUI>();
                for (Entity hired; (hired = HiringTests.Hire(window, v => Slot(v) >= 0 && staff[Slot(v)] == Entity.Null)) != Entity.Null;)
                {
                    staff[Slot(hired)] = hired;
                }
                BuildMenu.Close(console, window);
                BuildMenu.NextDay();
            }
            Assert.DoesNotContain(Entity.Null, staff);
            return staff;
        }

        /// <summary>
        /// The player picks the employee in the selection list that a click on the crew slot opened.
        /// </summary>
        internal static void Pick(CrewExpeditionDetailUI detail, Entity employee)
        {
            var list = (CrewSelectionList)TestGame.Get(detail, "m_crewSelectionList");
            var members = (OblelinSelectionGroup)TestGame.Get(list, "m_crewSelectionGroup");
            PlayedGame.RunUntil(() => members.Count > 0);
            int index = Enumerable.Range(0, members.Count).Single(i => members[i].GetComponent<CrewExpeditionMemberViewUI>().Data.MemberEntity == employee);
            members[index].OnClick.Invoke();
        }

        /// <summary>
        /// A new game's base camp: the player builds the landing pad, the office and the
        /// expedition building from the build menu and hires, from the landed ships, a Security
        /// and a Science visitor, as the shipped survey wants. In the expedition console's window
        /// the day's survey is shown; a click on its crew slot opens the staff list, where the two
        /// are picked, and the start button sends them. After the survey's two days the window
        /// opens on its result, whose next button collects the rewards: the money, the item and
        /// the crew back from duty.
        /// </summary>
        [Fact]
        public void ACrewHiredFromTheLandedShipsIsSentFromTheExpeditionWindowAndComesBackWithItsRewards()
        {
            using var game = new PlayedGame();
            Entity pad = VisitorShipTests.LandingPad();
            Entity office = HiringTests.Office();
            Economy.Earn.Planks(1);
            Entity building = BuildMenu.Build(1, 9, 7f, 5f);
            Entity[] crew = HireStaff(pad, office, CharacterAttribute.Security, CharacterAttribute.Science);
            bool? completed = null;
            EventBus.AddListener<bool>(CrewExpeditionEvents.EXPEDITION_COMPLETED, s => completed = s);

            var console = BuildMenu.Interact<OpenExpeditionUIInteractionExecutor>(building);
            CrewExpeditionWindowUI window = Hud.Window<CrewExpeditionWindowUI>();
            var detail = (CrewExpeditionDetailUI)TestGame.Get(window, "m_missioDetailUI");
            CrewExpeditionMissionDataPack offer = detail.Data;
            Assert.Contains(offer.ExpeditionEntity, CrewExpeditionMissionHelper.GetAvailableMissions().Select(m => m.ExpeditionEntity));
            TestGame.Click(((ListView)TestGame.Get(detail, "m_crewMemberList"))[0], "Button");
            Pick(detail, crew[1]);
            Pick(detail, crew[0]);
            TestGame.Click(window, "MissioDetailUI/StartMissionButton");
            Assert.DoesNotContain(offer.ExpeditionEntity, CrewExpeditionMissionHelper.GetAvailableMissions().Select(m => m.ExpeditionEntity));
            Assert.Equal(1f, Assert.Single(CrewExpeditionMissionHelper.GetOnGoingMissions()).CurrentSuccessRate);
            Assert.All(crew, e => Assert.True(ECS.Has<CrewExpeditionMissionOnDutyComponent>(e)));
            BuildMenu.Close(console, window);

            BuildMenu.NextDay();
            Assert.Null(completed);
            BuildMenu.NextDay();
            Assert.True(completed);

            ulong money = MoneyHelper.CurrentMoney;
            int items = InventorySystem.Instance.GetStorage(StorageType.Warehouse).GetQuantity(i => i.Config is EquipmentItemConfig);
            console = BuildMenu.Interact<OpenExpeditionUIInteractionExecutor>(building);
            window = Hud.Window<CrewExpeditionWindowUI>();
            TestGame.Click(window, "MissionResultUI/NextButton");

            Assert.Empty(CrewExpeditionMissionHelper.GetFinishedMissions());
            Assert.Equal(money + 100, MoneyHelper.CurrentMoney);
            Assert.Equal(items + 1, InventorySystem.Instance.GetStorage(StorageType.Warehouse).GetQuantity(i => i.Config is EquipmentItemConfig));
            Assert.All(crew, e => Assert.False(ECS.Has<CrewExpeditionMissionOnDutyComponent>(e)));
            BuildMenu.Close(console, window);
            PlayedGame.AssertCleanLog();
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CrewStandsInTheSlotsItMeetsInWhateverOrderItWasPicked(bool scientistFirst)
        {
            using var world = new NpcWorld();
            (Entity security, Entity scientist) = Crew();

            CrewExpeditionMissionHelper.TryStartExpedition(scientistFirst ? Offer(scientist, security) : Offer(security, scientist));

            CrewExpeditionMissionDataPack mission = Assert.Single(CrewExpeditionMissionHelper.GetOnGoingMissions());
            Assert.Equal(1f, mission.CurrentSuccessRate);
            Assert.All(mission.RequiredArchetypeResult, r => Assert.True(r.RequireMeet));
        }

        [Fact]
        public void CrewWithoutTheRequiredArchetypesHasLessChance()
        {
            using var world = new NpcWorld();
            Entity security = NpcWorld.Employee();
            ECS.Set(security, new CharacterArchetypeComponent { Archetype = CharacterAttribute.Security });

            CrewExpeditionMissionHelper.TryStartExpedition(Offer(security));

            // Gear needs none, so half from gear and one slot in two met.
            Assert.Equal(0.75f, Assert.Single(CrewExpeditionMissionHelper.GetOnGoingMissions()).CurrentSuccessRate);
        }
    }
}
