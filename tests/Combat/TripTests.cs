using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game;
using Oblelin.Game.AI;
using Oblelin.Game.AI.Flowfield;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.WorldMap;
using Oblelin.Tests.SaveLoad;
using Xunit;
using MissionPoIConfig = Game.Combat.Missions.MissionPoIConfig;

namespace Oblelin.Tests.Combat
{
    public class TripTests
    {
        /// <summary>
        /// From the base camp of a new game to the shipped mission's result and back, through the
        /// shipped zones, their scenes and the world's configs: base planning opens over the base
        /// camp's scene, the world map scene shows the mission's point, the mission zone loads and
        /// starts its objective's wave, and its end leads back to the base camp.
        /// </summary>
        [Fact]
        public void ANewGameTravelsFromTheBaseCampToTheMissionsResultAndBack()
        {
            using var game = new PlayedGame();
            Assert.True(BuildingSelector.Instance && EntryTileSelector.Instance && RooflessCameraManager.Instance && AttractionPointManager.Instance && NeighborManager.Instance);

            // The HUD's build mode key.
            GameStateManager.Instance.SwitchState(GameState.BasePlanning);
            Assert.Equal(GameState.BasePlanning, GameStateManager.Instance.CurrentGameState);
            GameStateManager.Instance.Back();

            // The story's unlock actions, then the world map screen's scene.
            WorldMapConfig map = GameConfiguration.Instance.WorldMap;
            WorldMapData.Instance.UnlockContinent(map.Continents[0]);
            WorldMapData.Instance.UnlockZone(map.Continents[0].Zones[0]);
            PlayedGame.Finish(LazySceneManager.Instance.Load(map.WorldMapScene));
            Assert.True(WorldMapLogic.Instance.PoITransform.childCount == 2 && WorldMapCameraController.Instance);
            Assert.True(WorldMapData.Instance.TryGetPOI(point => point.Config is MissionPoIConfig, out PointOfInterestData poi));

            // The world map screen's start of the point: the mission's zone with its parameters.
            var played = new List<Zone>();
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, played.Add);
            var over = new List<string>();
            EventBus.AddListener<MissionData>(MissionEvent.MISSION_STARTED, _ => over.Add("started"));
            EventBus.AddListener<MissionData>(MissionEvent.MISSION_OVER, _ => over.Add("over"));
            EventBus.AddListener(ZoneObjectsSpawnSystemEvents.PLAYER_CREATED, () => MissionTests.Character(GameData.Instance.PlayerEntity));
            MissionConfig mission = ((MissionPoIConfig)poi.Config).Mission;
            poi.IsVisited = true;
            PlayedGame.Finish(ZoneManager.Instance.LoadZone(mission.Zone, new ZoneLoadingParameters(new MissionZoneParameter { Config = mission, PoI = poi })));
            Assert.True(MissionLogic.Instance && CombatManager.Instance && FlowfieldManager.Instance);
            PlayedGame.RunUntil(() => over.Contains("over"));

            Assert.Equal(new[] { "started", "over" }, over);
            Assert.Equal(MissionStatus.Complete, GameData.Instance.MissionState.GetMissionData(mission).MissionStatus);

            // The result screen's leave: the world map's end of the day loads the base camp.
            PlayedGame.Finish(ZoneManager.Instance.LoadZone(PlayedGame.BaseCamp, new ZoneLoadingParameters(new PlayerSpawnParameter(-1, true))));
            Assert.Equal(new[] { mission.Zone, PlayedGame.BaseCamp }, played);
            Assert.True(BuildingSelector.Instance && !MissionLogic.Instance);
        }
    }
}
