using System;
using System.Collections;
using Game.General.Scripts.Building.CloningFacility;
using Oblelin.Game.AI;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.Input;
using Oblelin.Game.Phase;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.UI;
using Oblelin.Game.UI.WorldMap;
using Oblelin.Game.WorldMap;
using Oblelin.Tests.Framework;
using Oblelin.Tests.SaveLoad;
using UnityEngine.AddressableAssets;
using Xunit;
using MissionPoIConfig = Game.Combat.Missions.MissionPoIConfig;

namespace Oblelin.Tests.Combat
{
    /// <summary>
    /// The screens of a mission's end, over the shipped mission a new game starts from its world map.
    /// </summary>
    public class MissionScreenTests : IDisposable
    {
        public MissionScreenTests() => UnloadWorldMap();

        public void Dispose() => UnloadWorldMap();

        /// <summary>
        /// The game keeps the world map scene loaded once shown, its scene reference holding the
        /// load; a test's played game starts without the one an earlier test loaded.
        /// </summary>
        private static void UnloadWorldMap()
        {
            TestGame.Start();
            AssetReference scene = GameConfiguration.Instance.WorldMap.WorldMapScene;
            if (scene.IsValid())
            {
                scene.ReleaseAsset();
            }
            ((IDictionary)TestGame.Get(LazySceneManager.Instance, "m_loaded")).Remove(scene.AssetGUID);
            TestGame.RunFrames();
        }

        /// <summary>
        /// The HUD's world map key, once the world map console is unlocked in the base camp, opens
        /// the world map over its scene; its close goes back to the HUD.
        /// </summary>
        [Fact]
        public void TheWorldMapKeyOpensTheMapOverTheHudAndItsCloseGoesBack()
        {
            using var game = new PlayedGame();
            UIManager ui = UIManager.Instance;
            MainHUD hud = FrameworkScope.Pump(ui.SetScreen<MainHUD>());
            GameData.Instance.UnlockConsoleType(BuildingConsoleType.WorldMap);

            InputManager.UI.WorldMap.SetValue(1f);
            InputManager.UI.WorldMap.SetValue(0f);
            FrameworkScope.RunUntil(() => ui.CurrentScreen is WorldMapUI map && (bool)TestGame.Get(map, "m_sceneLoaded") && !ui.IsBusy);
            Assert.True(WorldMapLogic.Instance);
            ((WorldMapUI)ui.CurrentScreen).OnCloseClick();
            FrameworkScope.RunUntil(() => !ui.IsBusy);

            Assert.Same(hud, ui.CurrentScreen);
        }

        /// <summary>
        /// The mission's end shows its result; any key leaves it for the world map, whose end of
        /// the day (any key after the new day) shows the day's report; the report's end goes back
        /// to the HUD in the base camp, a day later.
        /// </summary>
        [Fact]
        public void AMissionsEndShowsItsResultAndLeavingEndsTheDayBackInTheBaseCamp()
        {
            using var game = new PlayedGame();
            UIManager ui = UIManager.Instance;
            MissionConfig mission = StartTheShippedMission(out _);

            FrameworkScope.RunUntil(() => ui.CurrentScreen is MissionResultUI && !ui.IsBusy);
            Assert.Equal(MissionStatus.Complete, GameData.Instance.MissionState.GetMissionData(mission).MissionStatus);
            FrameworkScope.RunUntil(() => ui.CurrentScreen is EndOfDayReportUI && !ui.IsBusy || AnyKey());
            var report = ui.CurrentScreen;
            FrameworkScope.RunUntil(() => ui.CurrentScreen is MainHUD && !ui.IsBusy || ui.CurrentScreen == report && Cancel(ui));

            Assert.Equal(1, ui.StackSize);
            Assert.Equal(PlayedGame.BaseCamp, ZoneManager.Instance.CurrentZone);
            Assert.Equal(1, ECS.GetExistingSystem<DaySystem>().CurrentDay);
        }

        /// <summary>
        /// The player's death in the mission, with the cloning charges a redeploy costs, shows the
        /// death screen; its return to base fails the mission, whose result shows.
        /// </summary>
        [Fact]
        public void ThePlayersDeathShowsTheDeathScreenWhoseReturnFailsTheMission()
        {
            using var game = new PlayedGame();
            UIManager ui = UIManager.Instance;
            MissionConfig mission = StartTheShippedMission(out PlayerDamageable player);

            var cloning = ECS.GetExistingSystem<CloningFacilitySystem>();
            cloning.ChangeCloningCharges(GameConfiguration.Instance.CloningFacilityConfig.ChargesForReSpawn);
            int charges = cloning.GetCurrentCloningCharges();

            player.Damage(player.Health);
            FrameworkScope.RunUntil(() => ui.CurrentScreen is DeathScreenUI && !ui.IsBusy);
            ((OblelinButton)TestGame.Get(ui.CurrentScreen, "m_returnBaseButton")).OnClick.Invoke();
            FrameworkScope.RunUntil(() => ui.CurrentScreen is MissionResultUI && !ui.IsBusy);

            Assert.Equal(MissionStatus.Fail, GameData.Instance.MissionState.GetMissionData(mission).MissionStatus);
            Assert.Equal(charges, cloning.GetCurrentCloningCharges());
        }

        /// <summary>
        /// As the world map starts its mission point: the world map scene, then the point's mission
        /// zone loaded with the mission's parameters, over the HUD.
        /// </summary>
        private static MissionConfig StartTheShippedMission(out PlayerDamageable player)
        {
            FrameworkScope.Pump(UIManager.Instance.SetScreen<MainHUD>());
            WorldMapConfig map = GameConfiguration.Instance.WorldMap;
            WorldMapData.Instance.UnlockContinent(map.Continents[0]);
            WorldMapData.Instance.UnlockZone(map.Continents[0].Zones[0]);
            PlayedGame.Finish(LazySceneManager.Instance.Load(map.WorldMapScene));
            Assert.True(WorldMapData.Instance.TryGetPOI(point => point.Config is MissionPoIConfig, out PointOfInterestData poi));
            MissionConfig mission = ((MissionPoIConfig)poi.Config).Mission;
            poi.IsVisited = true;
            PlayedGame.Finish(ZoneManager.Instance.LoadZone(mission.Zone, new ZoneLoadingParameters(new MissionZoneParameter { Config = mission, PoI = poi })));
            player = GameData.Instance.Player.GetComponent<PlayerDamageable>();
            return mission;
        }

        /// <summary>
        /// Presses and releases any key; false, so a wait goes on.
        /// </summary>
        private static bool AnyKey()
        {
            InputManager.UI.AnyKey.SetValue(1f);
            TestGame.RunFrames();
            InputManager.UI.AnyKey.SetValue(0f);
            return false;
        }

        /// <summary>
        /// The cancel input; false, so a wait goes on.
        /// </summary>
        private static bool Cancel(UIManager ui)
        {
            ui.OnCancel(null);
            return false;
        }
    }
}
