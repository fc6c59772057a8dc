using System.Linq;
using Game.CrewExpedition;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Character;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Unity.Entities;
using Oblelin.Engine.UI;
using Oblelin.Game.Building.Interactions;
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

        [Fact]
        public void CrewSetOutComesBackAfterTheMissionsDaysAndBringsItsRewards()
        {
            using var world = new NpcWorld();
            (Entity security, Entity scientist) = Crew();
            bool? completed = null;
            EventBus.AddListener<bool>(CrewExpeditionEvents.EXPEDITION_COMPLETED, s => completed = s);

            Assert.True(CrewExpeditionMissionHelper.TryStartExpedition(Offer(security, scientist)));
            Assert.Empty(CrewExpeditionMissionHelper.GetAvailableMissions());
            Assert.True(ECS.Has<CrewExpeditionMissionOnDutyComponent>(security) && ECS.Has<CrewExpeditionMissionOnDutyComponent>(scientist));
            NpcWorld.NextDay();
            Assert.Null(completed);
            NpcWorld.NextDay();
            Assert.True(completed);

            ulong money = MoneyHelper.CurrentMoney;
            CrewExpeditionMissionHelper.CollectMission(Assert.Single(CrewExpeditionMissionHelper.GetFinishedMissions()));

            Assert.Equal(money + 100, MoneyHelper.CurrentMoney);
            Assert.Equal(3, InventorySystem.Instance.GetStorage(StorageType.Warehouse).GetQuantity(i => i.Config is EquipmentItemConfig));
            Assert.False(ECS.Has<CrewExpeditionMissionOnDutyComponent>(security) || ECS.Has<CrewExpeditionMissionOnDutyComponent>(scientist));
            Assert.DoesNotContain("Exception:", TestGame.Log);
        }

        /// <summary>
        /// A new game's base camp: the player builds the expedition building from the build menu
        /// and its console's window shows the day's mission and sends the crew picked into it.
        /// </summary>
        [Fact]
        public void TheExpeditionConsoleShowsTheDaysMissionAndSendsThePickedCrew()
        {
            using var game = new PlayedGame();
            InventorySystem.Instance.GetStorage(StorageType.Warehouse).Add(new ItemQuantity(new Oblelin.Engine.Database.ConfigId { m_high = 12, m_low = 10 }, 1));
            Entity building = BuildMenu.Build(1, 9, 3f, 5f);
            (Entity security, Entity scientist) = Crew();
            BuildMenu.NextDay();
            var console = BuildMenu.Interact<OpenExpeditionUIInteractionExecutor>(building);

            CrewExpeditionWindowUI window = Hud.Window<CrewExpeditionWindowUI>();
            var detail = (CrewExpeditionDetailUI)TestGame.Get(window, "m_missioDetailUI");
            CrewExpeditionMissionDataPack offer = detail.Data;
            Assert.Equal(Assert.Single(CrewExpeditionMissionHelper.GetAvailableMissions()).ExpeditionEntity, offer.ExpeditionEntity);
            // The crew picked into the shown mission's list, as its selection list adds them.
            offer.CrewMemberList.AddRange(CrewExpeditionMissionHelper.GetAllEmployee().Where(m => m.MemberEntity == security || m.MemberEntity == scientist));
            ((OblelinButton)TestGame.Get(detail, "m_startMissionButton")).OnClick.Invoke();
            Assert.Empty(CrewExpeditionMissionHelper.GetAvailableMissions());
            Assert.True(ECS.Has<CrewExpeditionMissionOnDutyComponent>(security) && ECS.Has<CrewExpeditionMissionOnDutyComponent>(scientist));
            BuildMenu.Close(console, window);
            Assert.DoesNotContain("Exception:", TestGame.Log);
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
