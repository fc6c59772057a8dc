using System.Reflection;
using Game.Drone;
using General.DataStructures;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game;
using Oblelin.Game.ActionPoint;
using Oblelin.Game.Fishing;
using Oblelin.Game.Input;
using Oblelin.Game.Interactions;
using Oblelin.Game.SaveLoad;
using Oblelin.Game.Storage;
using Oblelin.Game.UI;
using Oblelin.Tests.SaveLoad;
using Unity.Entities;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;

namespace Oblelin.Tests.Economy
{
    public class FishingTests
    {
        [Fact]
        public void AFishCaughtAtTheBaitGoesToTheWarehouseAndThePondsFishAreSavedAndLoaded()
        {
            using var game = new PlayedGame();
            // The player's drone, as the player's drone component registers it.
            var drone = new GameObject("Drone");
            game.Add(drone);
            drone.SetActive(false);
            drone.transform.position = new Vector3(10, 2, 12);
            drone.AddComponent<DroneLogic>();
            Entity player = GameData.Instance.PlayerEntity;
            Map<Entity, DroneLogic>.Set(player, drone.GetComponent<DroneLogic>());
            GameObject prefab = TestGame.Await(Addressables.LoadAssetAsync<GameObject>("Fishing/FishingSpot").Task);
            GameObject spot = Object.Instantiate(prefab, new Vector3(10, 0, 10), Quaternion.identity);
            game.Add(spot);
            TestGame.RunFrames();
            // The story's unlock action opens fishing; the pond fills up.
            EventBus.Dispatch(GameEvents.UNLOCK_GAME_FEATURE, GameFeature.Fishing);
            UniqueId pond = spot.transform.Find("Pond").GetComponent<ReferenceMonoComponent>().Value;
            Assert.Equal(3, FishData.Instance.PersistentData.FishManagers[pond].Count);

            // The player interacts with the spot, as the player's interaction logic does.
            var interactable = spot.GetComponent<InteractableObject>();
            // The player's stamina, as its stats set it, refilled as a day starts.
            ActionPointManager.Instance.StaminaLimiterLogic.MaxValue = 2;
            ActionPointManager.Instance.ResetActionPoint();
            Assert.True(interactable.CanExecute);
            interactable.ProcessRequirements();
            interactable.Interact(default);
            Assert.IsType<FishingUI>(UIManager.Instance.CurrentScreen);
            var fishingDrone = Object.FindObjectOfType<FishingDroneLogic>();
            PlayedGame.RunUntil(() => fishingDrone.GetBaitedFish() != null);
            Assert.NotNull(fishingDrone.GetBaitedFish());
            InputManager.Fishing.CatchFish.SetValue(1f);
            TestGame.RunFrames();
            InputManager.Fishing.CatchFish.SetValue(0f);
            // The dive animation's grab event, which the stand-in animator does not fire.
            typeof(FishingDroneLogic).GetMethod("OnGrabFishAnimationEvent", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(fishingDrone, null);

            ConfigId sourfish = new ConfigId { m_high = 24, m_low = 20 };
            Assert.Equal(1, InventorySystem.Instance.GetStorage(StorageType.Warehouse).GetQuantity(sourfish));
            Assert.Equal(2, FishData.Instance.PersistentData.FishManagers[pond].Count);
            PlayedGame.Finish(SaveManager.Instance.Save());
            FishData.Instance.PersistentData.FishManagers.Clear();
            PlayedGame.Finish(SaveManager.Instance.FileManager.Refresh());
            PlayedGame.Finish(SaveManager.Instance.Load(SaveManager.Instance.FileManager.SaveSlots[0].Savefiles[0]));
            Assert.Equal(new[] { FishType.Sourfish, FishType.Sourfish }, FishData.Instance.PersistentData.FishManagers[pond]);
            PlayedGame.AssertCleanLog();
            Map<Entity, DroneLogic>.Remove(player);
        }
    }
}
