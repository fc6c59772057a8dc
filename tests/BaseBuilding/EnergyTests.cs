using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.Serialization;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Building;
using Oblelin.Game.Energy;
using Unity.Entities;
using Oblelin.Engine.Database;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Oblelin.Tests.SaveLoad;
using Oblelin.Engine.UI;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.UI.WorldMap;
using Oblelin.Game;
using Oblelin.Game.Input;
using Oblelin.Tests.Combat;
using Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn;
using Oblelin.Game.Interactions;
using Xunit;

namespace Oblelin.Tests.BaseBuilding
{
    public class EnergyTests
    {
        /// <summary>
        /// A new game's base camp: the player builds the headquarters, a generator, a battery and
        /// the lab from the build menu; linked to the headquarters, the generator powers the lab,
        /// the battery gives the base its storage, and the day's surplus is stored; the
        /// headquarters' console opens the world map.
        /// </summary>
        [Fact]
        public void TheHeadquartersLinksTheGeneratorBatteryAndLabBuiltFromTheBuildMenu()
        {
            using var game = new PlayedGame();
            Economy.Earn.Planks(4);
            Entity headquarters = BuildMenu.Build(1, 1, 3f, 5f);
            Entity generator = BuildMenu.Build(2, 1, 7f, 5f);
            Entity battery = BuildMenu.Build(2, 2, 11f, 5f);
            Entity lab = BuildMenu.Build(1, 2, 3f, 11f);

            Assert.True(ECS.Has<ConnectedBuildingComponent>(generator) && ECS.Has<ConnectedBuildingComponent>(battery) && ECS.Has<ConnectedBuildingComponent>(lab));
            Assert.True(ECS.Has<BuildingActiveComponent>(lab));
            Assert.Equal(6, ECS.GetExistingSystem<EnergySystemGroup>().GetEnergyBalance(BaseWorld.ZoneId));
            Assert.Equal(1f, ECS.Get<EnergySupplyRateComponent>(lab).Value);
            Entity zone = ECS.CurrentZoneQuery.GetSingletonEntity();
            Assert.Equal(50, ECS.Get<ZoneEnergyBankComponent>(zone).StorageSize);
            BuildMenu.NextDay();

            Assert.Equal(6, ECS.Get<ZoneEnergyBankComponent>(zone).StoredAmount);
            // The headquarters' console opens the world map.
            BuildMenu.Interact<OpenWorldMapInteractionExecutor>(headquarters);
            PlayedGame.RunUntil(() => UIManager.Instance.CurrentScreen is WorldMapUI && !UIManager.Instance.IsBusy);
            Assert.IsType<WorldMapUI>(UIManager.Instance.CurrentScreen);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The day's surplus of one lab stored, the player builds four more labs: the shortage is
        /// covered from the battery's store up to what it holds.
        /// </summary>
        [Fact]
        public void ShortageIsCoveredFromTheBankUpToWhatItStores()
        {
            using var game = new PlayedGame();
            Economy.Earn.Planks(8);
            BuildMenu.Build(1, 1, 3f, 5f);
            BuildMenu.Build(2, 1, 7f, 5f);
            BuildMenu.Build(2, 2, 11f, 5f);
            Entity lab = BuildMenu.Build(1, 2, 3f, 10f);
            BuildMenu.NextDay();
            Entity zone = ECS.CurrentZoneQuery.GetSingletonEntity();
            Assert.Equal(6, ECS.Get<ZoneEnergyBankComponent>(zone).StoredAmount);

            foreach ((float x, float z) in new[] { (7f, 10f), (11f, 10f), (3f, 15f), (7f, 15f) })
            {
                BuildMenu.Build(1, 2, x, z);
            }

            // 10 produced and 6 stored for the labs' 20.
            Assert.Equal(0.8f, ECS.Get<EnergySupplyRateComponent>(lab).Value, 3);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The day's surplus stored, the player deletes the generator, then the lab it powered:
        /// with nothing left to power, the next day draws nothing from the battery's store.
        /// </summary>
        [Fact]
        public void WithNothingToPowerTheBankIsNotDrawn()
        {
            using var game = new PlayedGame();
            Economy.Earn.Planks(4);
            BuildMenu.Build(1, 1, 3f, 5f);
            BuildMenu.Build(2, 1, 7f, 5f);
            BuildMenu.Build(2, 2, 11f, 5f);
            BuildMenu.Build(1, 2, 3f, 10f);
            BuildMenu.NextDay();
            Entity zone = ECS.CurrentZoneQuery.GetSingletonEntity();
            Assert.Equal(6, ECS.Get<ZoneEnergyBankComponent>(zone).StoredAmount);

            Delete(7f, 5f);
            TripTests.Press(InputManager.UI.BuildMode);
            PlayedGame.RunUntil(() => GameStateManager.Instance.CurrentGameState == GameState.Normal);
            Delete(3f, 10f);
            BuildMenu.NextDay();

            Assert.Equal(6, ECS.Get<ZoneEnergyBankComponent>(zone).StoredAmount);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// A battery built before the headquarters has no link and adds nothing to the base's
        /// storage; the headquarters built next links it, and its deletion takes its storage away.
        /// </summary>
        [Fact]
        public void OnlyABatteryLinkedToTheHeadquartersAddsItsCapacityToTheBank()
        {
            using var game = new PlayedGame();
            Economy.Earn.Planks(2);
            Entity battery = BuildMenu.Build(2, 2, 7f, 5f);
            Entity zone = ECS.CurrentZoneQuery.GetSingletonEntity();
            Assert.True(ECS.Has<DisconnectedBuildingComponent>(battery));
            Assert.Equal(0, ECS.Get<ZoneEnergyBankComponent>(zone).StorageSize);

            BuildMenu.Build(1, 1, 3f, 5f);
            Assert.Equal(50, ECS.Get<ZoneEnergyBankComponent>(zone).StorageSize);

            Delete(7f, 5f);
            Assert.False(ECS.EntityManager.Exists(battery));
            Assert.Equal(0, ECS.Get<ZoneEnergyBankComponent>(zone).StorageSize);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The player opens base planning, picks the build menu's delete mode and clicks the
        /// building at the world point (x, z) under the main camera.
        /// </summary>
        internal static void Delete(float x, float z)
        {
            TripTests.Press(InputManager.UI.BuildMode);
            PlayedGame.RunUntil(() => GameStateManager.Instance.CurrentGameState == GameState.BasePlanning);
            TripTests.Press(InputManager.BasePlanning.DeconstructionMode);
            UnityEngine.Camera.main.transform.position = new UnityEngine.Vector3(x, 20f, z);
            TestGame.RunFrames(2);
            TripTests.Press(InputManager.BasePlanning.PlaceBuilding);
            TestGame.RunFrames(3);
        }

        /// <summary>
        /// The player deletes the generator that powered the lab with the build menu's delete
        /// mode: its energy leaves the base, the lab is short of energy and its console refuses
        /// the player.
        /// </summary>
        [Fact]
        public void DeletingTheGeneratorTakesItsEnergyOutOfTheBase()
        {
            using var game = new PlayedGame();
            Economy.Earn.Planks(3);
            BuildMenu.Build(1, 1, 3f, 5f);
            Entity generator = BuildMenu.Build(2, 1, 7f, 5f);
            Entity lab = BuildMenu.Build(1, 2, 11f, 5f);

            Delete(7f, 5f);

            Assert.False(ECS.EntityManager.Exists(generator));
            Assert.Equal(-4, ECS.GetExistingSystem<EnergySystemGroup>().GetEnergyBalance(BaseWorld.ZoneId));
            Assert.Equal(0f, ECS.Get<EnergySupplyRateComponent>(lab).Value);
            Assert.True(ECS.Has<InsufficientEnergySupplyComponent>(lab));
            Entity console = ECS.GetDynamicBuffer<BuildingAddOnSlotBufferComponent>(lab)[0].AddOnEntity;
            Assert.False(ECS.GetObject<UnityInstanceComponent>(console).Instance.GetComponent<InteractableObject>().CanExecute);
            PlayedGame.AssertCleanLog();
        }
    }
}
