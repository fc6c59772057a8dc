using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game;
using Oblelin.Game.AI;
using Oblelin.Game.AI.Flowfield;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Input;
using Oblelin.Game.LiveStream;
using Oblelin.Game.Story;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.UI;
using Oblelin.Game.UI.WorldMap;
using Oblelin.Game.WorldMap;
using Game.Combat.Scripts.Weapons_New;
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
        /// camp's scene, the world map screen shows the mission's point over its scene and starts it,
        /// the mission zone loads and runs its objective's wave, and the result screen's leave goes
        /// back to the base camp.
        /// </summary>
        [Fact]
        public void ANewGameTravelsFromTheBaseCampToTheMissionsResultAndBack()
        {
            using var game = new PlayedGame();
            Assert.True(BuildingSelector.Instance && EntryTileSelector.Instance && RooflessCameraManager.Instance && AttractionPointManager.Instance && NeighborManager.Instance);

            // The HUD's build mode key opens base planning and closes it again.
            Press(InputManager.UI.BuildMode);
            TestGame.RunFrames(3);
            Assert.Equal(GameState.BasePlanning, GameStateManager.Instance.CurrentGameState);
            Press(InputManager.UI.BuildMode);
            TestGame.RunFrames(3);
            Assert.Equal(GameState.Normal, GameStateManager.Instance.CurrentGameState);
            PlayedGame.AssertCleanLog();

            // The HUD's world map key, which the story opened when the player reached the base camp; a
            // click on the mission's point and its panel's start.
            // The HUD's push is refused while a screen transition runs, as a key pressed then is.
            PlayedGame.RunUntil(() => !UIManager.Instance.IsBusy);
            Press(InputManager.UI.WorldMap);
            PlayedGame.RunUntil(() => UIManager.Instance.CurrentScreen is WorldMapUI map && WorldMapLogic.Instance && (bool)TestGame.Get(map, "m_sceneLoaded") && (bool)TestGame.Get(map, "m_interactable"));
            var screen = (WorldMapUI)UIManager.Instance.CurrentScreen;
            Assert.True(WorldMapLogic.Instance.PoITransform.childCount == WorldMapData.Instance.UnlockedZones.Sum(zone => zone.Points.Count) && WorldMapCameraController.Instance);
            Assert.True(WorldMapData.Instance.TryGetPOI(point => point.Config.Type == PointOfInterestType.Mission, out PointOfInterestData poi));
            var played = new List<Zone>();
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, played.Add);
            var mission = new List<string>();
            EventBus.AddListener<MissionData>(MissionEvent.MISSION_STARTED, _ => mission.Add("started"));
            EventBus.AddListener<MissionData>(MissionEvent.MISSION_OVER, _ => mission.Add("over"));
            FightTests.ClickMarker(screen, poi);
            TestGame.Click(screen, "PointOfInterestInfoLogic/StartButton");
            MissionConfig config = ((MissionPoIConfig)poi.Config).Mission;
            PlayedGame.RunUntil(() => played.Count > 0);
            Assert.True(MissionLogic.Instance && CombatManager.Instance && FlowfieldManager.Instance);
            // The mission's start actions show the story's live stream, whose chat plays its pool's lines.
            var chat = LiveStreamScreenManager.Instance.GetComponentInChildren<LiveStreamChatWidget>(true);
            PlayedGame.RunUntil(() => chat.GetComponentsInChildren<ChatLineWidget>().Length == 2);
            Assert.True(chat.IsShowing);
            Assert.Equal(new[] { "Viewer: Hello!", "Viewer: Wow" }, chat.GetComponentsInChildren<TMPro.TMP_Text>().Select(text => text.text));

            // The objective's wave spawns its creature; the player shoots it dead with the attack key.
            PlayedGame.RunUntil(() => CombatManager.Instance.Characters.Count > 0);
            // In the mission's combat the HUD's menu offers neither base planning nor the overview.
            UnityEngine.Transform menu = UIManager.Instance.GetComponentInChildren<MainHUD>().transform.Find("Menu");
            Assert.False(menu.Find("Build").gameObject.activeSelf || menu.Find("Overview").gameObject.activeSelf);
            BaseDamageable enemy = Assert.Single(CombatManager.Instance.Characters).Damageable;
            FightTests.FireAt(() => enemy.transform, () => enemy.IsDead);
            PlayedGame.RunUntil(() => UIManager.Instance.CurrentScreen is MissionResultUI && !UIManager.Instance.IsBusy);
            // A mission that is over offers no keep playing (only an endless one's result does).
            Assert.False(UIManager.Instance.CurrentScreen.transform.Find("KeepPlayingButton").gameObject.activeInHierarchy);

            Assert.Equal(new[] { "started", "over" }, mission);
            Assert.Equal(MissionStatus.Complete, GameData.Instance.MissionState.GetMissionData(config).MissionStatus);
            Assert.Equal(StoryEvent.SideMission_Livestream_Completed, StoryManager.Instance.CurrentStoryEvent);

            // Any key leaves the result screen for the world map's end of the day, and any key again
            // ends its new day prompt; the day's report's next turn goes on to the base camp.
            ToTheDaysReport();
            NextTurn();
            PlayedGame.RunUntil(() => played.Count == 2 && UIManager.Instance.CurrentScreen is MainHUD);
            Assert.Equal(new[] { config.Zone, PlayedGame.BaseCamp }, played);
            Assert.True(BuildingSelector.Instance && !MissionLogic.Instance && GameData.Instance.TryGetPlayer(out _));
            // The mission's success actions ended the stream.
            Assert.Null(LiveStreamChatData.Instance);
            Assert.True(menu.Find("Build").gameObject.activeSelf && menu.Find("Overview").gameObject.activeSelf);
            // The new day's HUD: the cancel key opens the pause menu.
            Framework.HudTests.PauseWithTheCancelKey();
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// Any key, pressed again and again, leaves the mission's result or the new day's prompt for
        /// the day's report; runs until the report shows.
        /// </summary>
        internal static void ToTheDaysReport() => PlayedGame.RunUntil(() => Press(InputManager.UI.AnyKey) && UIManager.Instance.CurrentScreen is EndOfDayReportUI && !UIManager.Instance.IsBusy);

        /// <summary>
        /// The day's report on screen, the player pages through it with the skip key until its flow
        /// has ended and its next turn button shows (what the report shows then is checked), and
        /// clicks it.
        /// </summary>
        internal static void NextTurn(System.Action shown = null)
        {
            UnityEngine.GameObject nextTurn = UIManager.Instance.CurrentScreen.transform.Find("NextTurnButton").gameObject;
            Assert.False(nextTurn.activeSelf);
            PlayedGame.RunUntil(() => Press(InputManager.UI.Skip) && nextTurn.activeSelf);
            shown?.Invoke();
            TestGame.Click(UIManager.Instance.CurrentScreen, "NextTurnButton");
        }

        /// <summary>
        /// A key pressed and let go, as a player does; true, so a wait can press it on each try.
        /// </summary>
        internal static bool Press(UnityEngine.InputSystem.InputAction key)
        {
            key.SetValue(1f);
            key.SetValue(0f);
            return true;
        }
    }
}
