using System;
using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game;
using Oblelin.Game.Fishing;
using Oblelin.Game.Input;
using Oblelin.Game.Interactions;
using Oblelin.Game.SaveLoad;
using Oblelin.Game.Storage;
using Oblelin.Game.UI;
using Oblelin.Tests.SaveLoad;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using Object = UnityEngine.Object;

namespace Oblelin.Tests.Economy
{
    /// <summary>
    /// A new game's base camp, whose story has opened fishing, and the player interacting with the
    /// scene's fishing spot as the player's interaction logic does.
    /// </summary>
    public class FishingTests : IDisposable
    {
        private readonly PlayedGame m_game = new PlayedGame();
        private readonly GameObject m_drone = GameData.Instance.Drone.gameObject;
        private readonly GameObject m_spot = Object.FindObjectOfType<FishingInteractionExecutor>().gameObject;
        private readonly UniqueId m_pond;
        private readonly FishingDroneNavigationLogic m_fishingDrone;
        private readonly string[] m_inputMaps;

        public FishingTests()
        {
            m_pond = m_spot.transform.Find("Pond").GetComponent<ReferenceMonoComponent>().Value;
            Assert.Equal(3, FishData.Instance.PersistentData.FishManagers[m_pond].Count);
            m_inputMaps = EnabledInputMaps();
            HarvestTests.Interact(m_spot.GetComponent<InteractableObject>());
            m_fishingDrone = Object.FindObjectOfType<FishingDroneNavigationLogic>();
            m_game.Add(m_fishingDrone.gameObject);
        }

        public void Dispose()
        {
            m_game.Dispose();
        }

        private static string[] EnabledInputMaps() => InputManager.OblelinActions.asset.actionMaps.Where(map => map.enabled).Select(map => map.name).ToArray();

        private static void Press(InputAction action)
        {
            action.SetValue(1f);
            TestGame.RunFrames();
            action.SetValue(0f);
        }

        [Fact]
        public void AFishCaughtAtTheBaitGoesToTheWarehouseAndThePondsFishAreSavedAndLoaded()
        {
            Assert.IsType<FishingUI>(UIManager.Instance.CurrentScreen);
            Assert.False(m_drone.activeSelf);
            var fishingDrone = m_fishingDrone.GetComponentInChildren<FishingDroneLogic>();
            PlayedGame.RunUntil(() => fishingDrone.GetBaitedFish() != null);
            Press(InputManager.Fishing.CatchFish);
            // The drone's dive grabs the fish (its clip's grab event).
            PlayedGame.RunUntil(() => FishData.Instance.PersistentData.FishManagers[m_pond].Count < 3);

            Assert.Equal(1, InventorySystem.Instance.GetStorage(StorageType.Warehouse).GetQuantity(new ConfigId { m_high = 24, m_low = 20 }));
            Assert.Equal(2, FishData.Instance.PersistentData.FishManagers[m_pond].Count);
            PlayedGame.Finish(SaveManager.Instance.Save());
            FishData.Instance.PersistentData.FishManagers.Clear();
            PlayedGame.Finish(SaveManager.Instance.FileManager.Refresh());
            // The base camp's load restarts the pond, which restocks it for the day.
            var read = new List<FishType>();
            EventBus.AddListener<(Zone, ZoneLoadingParameters)>(ZoneEvents.ON_BEFORE_ZONE_LOAD, _ => read.AddRange(FishData.Instance.PersistentData.FishManagers[m_pond]));
            PlayedGame.Finish(SaveManager.Instance.Load(SaveManager.Instance.FileManager.SaveSlots[0].Savefiles[0]));
            Assert.Equal(new[] { FishType.Sourfish, FishType.Sourfish }, read);
            Assert.Equal(3, FishData.Instance.PersistentData.FishManagers[m_pond].Count);
            PlayedGame.AssertCleanLog();
        }

        [Fact]
        public void TheCatchKeyPressedAgainDuringTheDiveCatchesTheBaitedFishOnce()
        {
            var fishingDrone = m_fishingDrone.GetComponentInChildren<FishingDroneLogic>();
            PlayedGame.RunUntil(() => fishingDrone.GetBaitedFish() != null);
            Press(InputManager.Fishing.CatchFish);
            TestGame.RunFrames();
            Press(InputManager.Fishing.CatchFish);
            // The second press dives the drone again after the first dive, whose grab took the fish.
            PlayedGame.RunUntil(() => FishData.Instance.PersistentData.FishManagers[m_pond].Count < 3);
            TestGame.RunFrames(120); // 2 s: past the second dive's grab

            Assert.Equal(1, InventorySystem.Instance.GetStorage(StorageType.Warehouse).GetQuantity(new ConfigId { m_high = 24, m_low = 20 }));
            PlayedGame.AssertCleanLog();
        }

        [Fact]
        public void CancellingBringsTheFishingDroneBackToThePlayersDroneAndEndsTheInteraction()
        {
            var finished = BaseBuilding.BaseWorld.Heard(InteractionEvents.ON_INTERACT_FINISHED);
            // The player cancels on the fishing screen once it has shown (the end pops it only while
            // the screens are still) and the drone has reached the bait.
            PlayedGame.RunUntil(() => m_fishingDrone.HasArrived() && !UIManager.Instance.IsBusy);

            Press(InputManager.Fishing.Cancel);
            PlayedGame.RunUntil(() => finished.Count > 0);
            // The fishing screen's pop ends with a screen change, on which the input manager
            // refreshes its maps (the fishing map among its UI maps); the input is back then.
            PlayedGame.RunUntil(() => !UIManager.Instance.IsBusy);

            Assert.Equal(m_spot.GetComponent<InteractableObject>(), Assert.Single(finished));
            Assert.True(m_drone.activeSelf);
            Assert.True(m_fishingDrone == null);
            Assert.IsNotType<FishingUI>(UIManager.Instance.CurrentScreen);
            Assert.True(InputManager.UI.enabled);
            Assert.Equal(m_inputMaps, EnabledInputMaps());
            PlayedGame.AssertCleanLog();
        }
    }
}
