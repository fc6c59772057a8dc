using System;
using System.Linq;
using System.Reflection;
using Game.Character.Scripts;
using Game.Drone;
using Game.General.Scripts.Player;
using General.DataStructures;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game;
using Oblelin.Game.ActionPoint;
using Oblelin.Game.AI;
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
using UnityEngine.InputSystem;
using Xunit;
using Object = UnityEngine.Object;

namespace Oblelin.Tests.Economy
{
    /// <summary>
    /// A new game with a fishing spot of the base camp, fishing unlocked, and the player, with
    /// stamina, interacting with the spot as its interaction logic does.
    /// </summary>
    public class FishingTests : IDisposable
    {
        private readonly PlayedGame m_game = new PlayedGame();
        private readonly Entity m_player = GameData.Instance.PlayerEntity;
        private readonly DroneLogic m_drone;
        private readonly GameObject m_spot;
        private readonly UniqueId m_pond;
        private readonly FishingDroneNavigationLogic m_fishingDrone;
        private readonly string[] m_inputMaps;

        public FishingTests()
        {
            // The player's drone, made, started and registered as the player's drone component
            // does, following the player's character.
            PlayerConfig config = GameConfiguration.Instance.PlayerConfig.PlayerConfig;
            var character = new GameObject("PlayerCharacter");
            character.SetActive(false);
            character.transform.position = new Vector3(10, 0, 12);
            character.AddComponent<PlayerInputLogic>();
            m_game.Add(character);
            m_drone = Object.Instantiate(config.DroneConfig.Prefab, new Vector3(10, 2, 12), Quaternion.identity);
            m_game.Add(m_drone.gameObject);
            m_drone.DroneConfig = config.DroneConfig;
            m_drone.FollowTarget = character.transform;
            m_drone.ThreatSource = character.AddComponent<ThreatSource>();
            m_drone.PlayerSettingsConfig = config.SettingsConfig;
            m_drone.Owner = character.AddComponent<PlayerCharacterLogic>();
            m_drone.Init();
            Map<Entity, DroneLogic>.Set(m_player, m_drone);
            GameObject prefab = TestGame.Await(Addressables.LoadAssetAsync<GameObject>("Fishing/FishingSpot").Task);
            m_spot = Object.Instantiate(prefab, new Vector3(10, 0, 10), Quaternion.identity);
            m_game.Add(m_spot);
            m_pond = m_spot.transform.Find("Pond").GetComponent<ReferenceMonoComponent>().Value;
            TestGame.RunFrames();
            // The story's unlock action opens fishing; the pond fills up.
            EventBus.Dispatch(GameEvents.UNLOCK_GAME_FEATURE, GameFeature.Fishing);
            Assert.Equal(3, FishData.Instance.PersistentData.FishManagers[m_pond].Count);
            // The player's stamina, as its stats set it, refilled as a day starts.
            ActionPointManager.Instance.StaminaLimiterLogic.MaxValue = 2;
            ActionPointManager.Instance.ResetActionPoint();

            var interactable = m_spot.GetComponent<InteractableObject>();
            Assert.True(interactable.CanExecute);
            interactable.ProcessRequirements();
            m_inputMaps = EnabledInputMaps();
            interactable.Interact(default);
            m_fishingDrone = Object.FindObjectOfType<FishingDroneNavigationLogic>();
            m_game.Add(m_fishingDrone.gameObject);
        }

        public void Dispose()
        {
            Map<Entity, DroneLogic>.Remove(m_player);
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
            Assert.False(m_drone.gameObject.activeSelf);
            var fishingDrone = m_fishingDrone.GetComponentInChildren<FishingDroneLogic>();
            PlayedGame.RunUntil(() => fishingDrone.GetBaitedFish() != null);
            Press(InputManager.Fishing.CatchFish);
            // The dive animation's grab event, which the stand-in animator does not fire.
            typeof(FishingDroneLogic).GetMethod("OnGrabFishAnimationEvent", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(fishingDrone, null);

            Assert.Equal(1, InventorySystem.Instance.GetStorage(StorageType.Warehouse).GetQuantity(new ConfigId { m_high = 24, m_low = 20 }));
            Assert.Equal(2, FishData.Instance.PersistentData.FishManagers[m_pond].Count);
            PlayedGame.Finish(SaveManager.Instance.Save());
            FishData.Instance.PersistentData.FishManagers.Clear();
            PlayedGame.Finish(SaveManager.Instance.FileManager.Refresh());
            PlayedGame.Finish(SaveManager.Instance.Load(SaveManager.Instance.FileManager.SaveSlots[0].Savefiles[0]));
            Assert.Equal(new[] { FishType.Sourfish, FishType.Sourfish }, FishData.Instance.PersistentData.FishManagers[m_pond]);
            PlayedGame.AssertCleanLog();
        }

        [Fact]
        public void CancellingBringsTheFishingDroneBackToThePlayersDroneAndEndsTheInteraction()
        {
            var finished = BaseBuilding.BaseWorld.Heard(InteractionEvents.ON_INTERACT_FINISHED);
            PlayedGame.RunUntil(m_fishingDrone.HasArrived);

            Press(InputManager.Fishing.Cancel);
            PlayedGame.RunUntil(() => finished.Count > 0);
            // The fishing screen's pop ends with a screen change, on which the input manager
            // refreshes its maps (the fishing map among its UI maps); the input is back then.
            PlayedGame.RunUntil(() => !UIManager.Instance.IsBusy);

            Assert.Equal(m_spot.GetComponent<InteractableObject>(), Assert.Single(finished));
            Assert.True(m_drone.gameObject.activeSelf);
            Assert.True(m_fishingDrone == null);
            Assert.IsNotType<FishingUI>(UIManager.Instance.CurrentScreen);
            Assert.True(InputManager.UI.enabled);
            Assert.Equal(m_inputMaps, EnabledInputMaps());
            PlayedGame.AssertCleanLog();
        }
    }
}
