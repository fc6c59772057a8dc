using System.Linq;
using Game.CrewExpedition;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Character;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Unity.Entities;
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
