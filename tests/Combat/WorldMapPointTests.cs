using System;
using System.Linq;
using Game.Combat.Missions;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game;
using Oblelin.Game.AI;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.Input;
using Oblelin.Game.Interactions;
using Oblelin.Game.Phase;
using Oblelin.Game.Story;
using Oblelin.Game.UI;
using Oblelin.Game.UI.WorldMap;
using Oblelin.Game.WorldMap;
using Oblelin.Tests.SaveLoad;
using Xunit;
using Object = UnityEngine.Object;

namespace Oblelin.Tests.Combat
{
    /// <summary>
    /// The points of a new game's world map other than the mission and the dungeon (FightTests), each
    /// started from its marker and the panel's Start as the player does, each ending the day.
    /// </summary>
    public class WorldMapPointTests
    {
        /// <summary>
        /// The region's dilemma point opens the dilemma's window over the map with its two outcomes;
        /// the first one's button, picked, gives its 50 money, its result waits for any key, and the
        /// day ends; the visited dilemma leaves the map for its pool's cooldown.
        /// </summary>
        [Fact]
        public void ADilemmasOutcomePickedInItsWindowRunsAndTheDayEnds()
        {
            using var game = new PlayedGame();
            int day = Today;
            ulong money = MoneyHelper.CurrentMoney;

            Start(PointOfInterestType.Dilemma);
            var window = UIManager.Instance.CurrentScreen.GetComponentInChildren<DilemmaMissionUI>();
            var outcomes = (ListView)TestGame.Get(window, "m_listview");
            PlayedGame.RunUntil(() => outcomes.Count == 2);
            TestGame.Click(outcomes[0], "Button");

            Assert.Equal(money + 50, MoneyHelper.CurrentMoney);
            EndTheDay();
            Assert.Equal(day + 1, Today);
            Assert.False(WorldMapData.Instance.TryGetPOI(point => point.Config.Type == PointOfInterestType.Dilemma, out _));
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The region's outpost point loads the outpost's zone; the player walks into its way back and
        /// presses the interact key, whose return to base ends the day on the world map and goes back
        /// to the base camp; the outpost, a static point, stays on the map.
        /// </summary>
        [Fact]
        public void TheOutpostsZoneLoadsAndItsWayBackEndsTheDay()
        {
            using var game = new PlayedGame();
            int day = Today;

            var outpost = (OutPostMissionPOIConfig)Outpost().Config;
            InteractableObject way = Array.Find(Object.FindObjectsOfType<InteractableObject>(), i => i.name == "ToBase");
            Economy.InteractionTests.WalkUpTo(way);
            TripTests.Press(InputManager.General.Interact);

            EndTheDay();
            Assert.Equal(day + 1, Today);
            Assert.Equal(PlayedGame.BaseCamp, ZoneManager.Instance.CurrentZone);
            Assert.True(WorldMapData.Instance.TryGetPOI(point => point.Config == outpost, out _));
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The story point's mission, won, sets the story's next event and counts as a story mission;
        /// the day after, the dungeon is won. The day after that neither is on the map (the completed
        /// static mission is gone, the dungeon's pool cools down), and the map still offers a point
        /// that starts: the outpost, whose zone loads.
        /// </summary>
        [Fact]
        public void AfterTheStoryMissionAndTheDungeonAreWonTheNextDayOffersAPointThatStarts()
        {
            using var game = new PlayedGame();
            FightTests.Mission(out _, PointOfInterestType.Story);
            FightTests.Win();
            Assert.Equal(StoryEvent.Mission_1_ShatteredCore_Completed, StoryManager.Instance.CurrentStoryEvent);
            Assert.Equal(1, Singleton<TelemetrySystem>.Instance.Get<MissionTelemetryData>().StoryMissionCompleteCount);
            EndTheDay();
            FightTests.Mission(out _, PointOfInterestType.Dungeon);
            PlayedGame.RunUntil(() => CombatManager.Instance.Characters.Count == 3);
            TripTests.Press(InputManager.Combat.Skill1);
            FightTests.Win();
            EndTheDay();

            Assert.False(WorldMapData.Instance.TryGetPOI(point => point.Config.Type is PointOfInterestType.Story or PointOfInterestType.Dungeon, out _));
            Outpost();
            PlayedGame.AssertCleanLog();
            // The outpost's zone unloaded, so its scene doesn't outlive the test's game.
            FightTests.LeaveMission();
        }

        private static int Today => ECS.GetExistingSystem<DaySystem>().CurrentDay;

        /// <summary>
        /// The outpost point started; runs until its zone has loaded under the HUD.
        /// </summary>
        private static PointOfInterestData Outpost()
        {
            PointOfInterestData point = Start(PointOfInterestType.Outpost);
            Zone zone = ((OutPostMissionPOIConfig)point.Config).Zone;
            PlayedGame.RunUntil(() => ZoneManager.Instance.CurrentZone == zone && !ZoneManager.Instance.IsLoading && UIManager.Instance.CurrentScreen is MainHUD && !UIManager.Instance.IsBusy);
            Assert.Equal(zone, ZoneManager.Instance.CurrentZone);
            return point;
        }

        /// <summary>
        /// Any key, pressed again and again, leaves the result or the dilemma's result and the new
        /// day's prompt for the day's report, whose next turn goes on to the base camp; runs until
        /// the world map's end of the day is over.
        /// </summary>
        internal static void EndTheDay()
        {
            TripTests.ToTheDaysReport();
            var flow = (IUIProcess)TestGame.Get(Object.FindObjectOfType<WorldMapUI>(), "m_process");
            TripTests.NextTurn();
            PlayedGame.RunUntil(() => flow.Finished && UIManager.Instance.CurrentScreen is MainHUD && !UIManager.Instance.IsBusy);
            Assert.True(flow.Finished);
        }

        /// <summary>
        /// The world map opened from the HUD's key, the marker of its point of the type clicked and its
        /// panel's Start pressed, as the player starts a point.
        /// </summary>
        internal static PointOfInterestData Start(PointOfInterestType type)
        {
            PlayedGame.RunUntil(() => UIManager.Instance.CurrentScreen is MainHUD && !UIManager.Instance.IsBusy);
            TripTests.Press(InputManager.UI.WorldMap);
            PlayedGame.RunUntil(() => UIManager.Instance.CurrentScreen is WorldMapUI map && WorldMapLogic.Instance && (bool)TestGame.Get(map, "m_sceneLoaded") && (bool)TestGame.Get(map, "m_interactable"));
            var screen = (WorldMapUI)UIManager.Instance.CurrentScreen;
            POIHUDLogic marker = ((ContinentHUDView)TestGame.Get(screen, "m_continentHudView")).POIInstances.FirstOrDefault(m => m.Data.Config.Type == type);
            Assert.True(marker != null && marker.Interactable && marker.Alpha == 1, $"the map shows no {type} to click");
            if (!marker.isActiveAndEnabled)
            {
                // A later day's map opens on the planet, where the player clicks the point's region to zoom in on its markers.
                ZoneLogic region = Object.FindObjectsOfType<ZoneLogic>().Single(z => z.Data.Points.Contains(marker.Data));
                UnityEngine.EventSystems.ExecuteEvents.Execute(region.gameObject, new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current), UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
                PlayedGame.RunUntil(() => marker.isActiveAndEnabled);
            }
            FightTests.ClickMarker(screen, marker.Data);
            TestGame.Click(screen, "PointOfInterestInfoLogic/StartButton");
            return marker.Data;
        }
    }
}
