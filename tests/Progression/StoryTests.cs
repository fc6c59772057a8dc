using System;
using System.Collections.Generic;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.SaveLoad;
using Oblelin.Game.Story;
using Oblelin.Game.WorldMap;
using Xunit;

namespace Oblelin.Tests.Progression
{
    public class StoryTests
    {
        [Fact]
        public void AStoryEventActionSetsTheStoryStageASaveKeeps()
        {
            using var scope = new ProgressionScope();
            StoryManager story = scope.Initialized<StoryManager>();

            ActionSystem.ExecuteActionConfigs("New game", new List<ActionConfig> { Story(scope, StoryEvent.NewGame_Started) });
            Assert.Equal(StoryEvent.NewGame_Started, story.CurrentStoryEvent);
            StoryManagerSave save = story.SaveData();
            TestGame.Await(story.Deinit());
            Assert.Equal(StoryEvent.Default, story.CurrentStoryEvent);
            story.LoadData(save);

            Assert.Equal(StoryEvent.NewGame_Started, story.CurrentStoryEvent);
            Assert.DoesNotContain("Exception", TestGame.Log);
        }

        /// <summary>
        /// Only the shipped mission's completion sets its story event, which moves Veronika's
        /// talk from her default dialogs on to those after the stream.
        /// </summary>
        [Fact]
        public void OnlyACompletedMissionMovesTheStoryOn()
        {
            using var scope = new ProgressionScope();
            StoryManager story = scope.Initialized<StoryManager>();
            var shipped = ObjectDatabase.Instance.GetObject<MissionConfig>(new ConfigId { m_high = 23, m_low = 5 });

            foreach (MissionStatus status in new[] { MissionStatus.Fail, MissionStatus.Complete })
            {
                Assert.Equal(StoryEvent.Default, story.CurrentStoryEvent);
                Assert.Same(ObjectDatabase.Instance.GetObject<StoryDialogListConfig>(new ConfigId { m_high = 25, m_low = 2 }), story.GetStoryDialogs(StoryNPC.Veronika));
                var mission = new MissionData(shipped);
                mission.SetMissionStatus(status);
                EventBus.Dispatch(MissionEvent.MISSION_OVER, mission);
            }

            Assert.Equal(StoryEvent.SideMission_Livestream_Completed, story.CurrentStoryEvent);
            // The stage moves Veronika's talk on to her shipped dialogs after the stream.
            Assert.Same(ObjectDatabase.Instance.GetObject<StoryDialogListConfig>(new ConfigId { m_high = 33, m_low = 71 }), story.GetStoryDialogs(StoryNPC.Veronika));
        }

        [Fact]
        public void AnNpcSpeaksTheDialogsOfTheStoryStageOrElseItsDefaultOnes()
        {
            using var scope = new ProgressionScope();
            var usual = scope.Config<StoryDialogListConfig>("Mei", "m_storyNPC", StoryNPC.Mei, "m_storyEvent", StoryEvent.Default);
            var met = scope.Config<StoryDialogListConfig>("Mei met", "m_storyNPC", StoryNPC.Mei, "m_storyEvent", StoryEvent.Mei_Met_Player);
            scope.Config<StoryDialogListConfig>("Mei met again", "m_storyNPC", StoryNPC.Mei, "m_storyEvent", StoryEvent.Mei_Met_Player);
            StoryManager story = scope.Initialized<StoryManager>();
            Assert.Contains("StoryEvent: Mei_Met_Player already added for StoryNPC: Mei", TestGame.Log);

            Assert.Same(usual, story.GetStoryDialogs(StoryNPC.Mei));
            EventBus.Dispatch(StoryEvents.SET_STORY_EVENT, StoryEvent.Mei_Met_Player);
            Assert.Same(met, story.GetStoryDialogs(StoryNPC.Mei));
            Assert.Null(story.GetStoryDialogs(StoryNPC.Daniel));
            Assert.Contains("No StoryDialogEntry found for NPC: Daniel", TestGame.Log);
            Assert.Null(story.GetStoryLoadingScreenKeyArt());
        }

        [Fact]
        public void ZoneActionsRunOnceForTheirZoneAndTheBaseCampRunsItsOwn()
        {
            using var scope = new ProgressionScope();
            scope.Initialized<GameData>();
            // The shipped base camp actions run first and unlock the world map's continent and zone.
            scope.Initialized<WorldMapData>();
            Zone desert = scope.Config<Zone>("Desert"), jungle = scope.Config<Zone>("Jungle"), baseCamp = scope.Config<Zone>("Base camp");
            var configuration = GameConfiguration.Instance;
            object shippedBaseCamp = TestGame.Get(configuration, "m_basecampZone");
            TestGame.Set(configuration, "m_basecampZone", baseCamp.Id);
            scope.Undo(() => TestGame.Set(configuration, "m_basecampZone", shippedBaseCamp));
            EventAction(scope, EventActionID.ZoneLoaded, desert, true, Story(scope, StoryEvent.Veronika_Landing));
            EventAction(scope, EventActionID.ZoneLoaded, baseCamp, true, Story(scope, StoryEvent.Mei_Hiding_in_HQ));
            EventAction(scope, EventActionID.BaseLoaded, null, false, Story(scope, StoryEvent.Daniel_and_Followers_Visit_Base));
            scope.Initialized<EventActionManager>();
            List<StoryEvent> heard = scope.Record(StoryEvents.SET_STORY_EVENT);

            foreach (Zone zone in new[] { jungle, desert, desert, baseCamp, baseCamp })
            {
                EventBus.Dispatch(ZoneEvents.ON_AFTER_ZONE_LOAD, zone);
            }

            Assert.Equal(new[] { StoryEvent.Veronika_Landing, StoryEvent.Daniel_and_Followers_Visit_Base, StoryEvent.Daniel_and_Followers_Visit_Base }, heard);
        }

        [Fact]
        public void ANullActionIsLoggedAndSkippedAndTheActionsAfterItRun()
        {
            using var scope = new ProgressionScope();
            List<StoryEvent> heard = scope.Record(StoryEvents.SET_STORY_EVENT);
            var actions = new List<ActionConfig>
            {
                Story(scope, StoryEvent.Mei_Met_Player),
                null,
                Story(scope, StoryEvent.Veronika_Landing)
            };

            ActionSystem.ExecuteActionConfigs("Script", actions);

            Assert.Equal(new[] { StoryEvent.Mei_Met_Player, StoryEvent.Veronika_Landing }, heard);
            Assert.Contains("Null ActionConfig on: Script", TestGame.Log);
            Assert.DoesNotContain("Exception", TestGame.Log);
        }

        [Fact]
        public void AnUnlockedFeatureIsKeptOnceAndSaved()
        {
            using var scope = new ProgressionScope();
            GameData game = scope.Initialized<GameData>();
            var unlock = scope.Config<UnlockActionConfig>("Unlock harvesting", "m_unlockActionType", UnlockActionType.UnlockGameFeature, "m_gameFeature", GameFeature.Harvesting);

            unlock.ExecuteAction();
            unlock.ExecuteAction();
            Assert.Equal(new[] { GameFeature.Harvesting }, game.PersistentData.UnlockedFeatures);
            var written = new GenericSaveData();
            EventBus.Dispatch(SaveLoadEvents.SAVE, written);
            var read = new GenericSaveData();
            read.Deserialize(written.Serialize());
            GameData loaded = scope.Initialized<GameData>();
            Assert.False(loaded.IsFeatureUnlocked(GameFeature.Harvesting));
            EventBus.Dispatch(SaveLoadEvents.LOAD, read);

            Assert.True(loaded.IsFeatureUnlocked(GameFeature.Harvesting));
        }

        private static StoryEventActionConfig Story(ProgressionScope scope, StoryEvent storyEvent)
        {
            return scope.Config<StoryEventActionConfig>(storyEvent.ToString(), "m_storyEvent", storyEvent);
        }

        private static void EventAction(ProgressionScope scope, EventActionID id, Zone zone, bool once, ActionConfig action)
        {
            scope.Config<EventActionConfig>(id + " " + action.name, "m_eventActionID", id, "m_zone", zone, "m_executeOnlyOnce", once, "m_actionConfigs", new List<ActionConfig> { action });
        }
    }
}
