/*
 * Four xUnit tests that drive a new game through the real title menu, character screen and zone
 * loads, using PlayedGame for setup, frame pumping and teardown. Each test builds PlayedGame with
 * newGame false, so the constructor only restarts the game and builds the config scene, and the
 * test clicks through the rest itself. Listeners from PlayedGame.Heard, or added directly, append
 * names to lists in the order events fire, so they must be registered before the action that
 * raises them. RunUntil pumps frames until a condition holds, and the using declaration disposes
 * the game when each test ends.
 */
using System.IO;
using System.Linq;
using Game.General.Scripts.CharacterCustomization.Runtime;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game;
using Oblelin.Game.Character;
using Oblelin.Game.Character.UI;
using Oblelin.Game.CharacterCustomization;
using Oblelin.Game.Research;
using Oblelin.Game.SaveLoad;
using Oblelin.Game.Story;
using Oblelin.Game.UI;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.WorldMap;
using UnityEngine;
using TMPro;
using Unity.Collections;
using Unity.Entities;
using Xunit;

namespace Oblelin.Tests.SaveLoad
{
    public class NewGameTests
    {
        [Fact]
        public void StartingANewGameFromTheTitleMenuMakesThePlayerInTheStartZoneWithTheHUDAndResearchesAndWritesTheFirstSave()
        {
            using var game = new PlayedGame(newGame: false);
            CharacterCustomizationScreen screen = PlayedGame.Open();
            // The list records each event once per firing, so the exact-sequence check below shows
            // that each fired once and in this order.
            var heard = PlayedGame.Heard(("new game", GameEvents.NEW_GAME), ("saved", SaveLoadEvents.SAVING_DONE));
            // The gender is read before the roll, so the next assertion proves RollRight changed
            // the preview; a later check shows the spawned player kept the rolled gender.
            var shown = CharacterPreviewController.Instance.TargetCharacter.GetGender();
            TestGame.Click(screen, "Gender/RollRight");
            Assert.NotEqual(shown, CharacterPreviewController.Instance.TargetCharacter.GetGender());

            // The start zone's load through the stages the game registers.
            var stages = PlayedGame.Heard(("player", ZoneObjectsSpawnSystemEvents.PLAYER_CREATED));
            // These stage events carry payloads, so they are added directly; they share the list
            // with PLAYER_CREATED, which lets one assertion check the interleaved order.
            EventBus.AddListener<(Zone, ZoneLoadingParameters)>(ZoneEvents.ON_BEFORE_ZONE_LOAD, _ => stages.Add("before"));
            EventBus.AddListener<Zone>(ZoneEvents.ON_ZONE_DATA_SYSTEM, _ => stages.Add("data"));
            EventBus.AddListener<Zone>(ZoneEvents.WAITING_PLAYER_SYSTEM, _ => stages.Add("waiting"));
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, _ => stages.Add("after"));

            PlayedGame.Confirm(screen);
            // RunUntil returns without failing when its time runs out, so a missing save surfaces
            // as the sequence assertion failing.
            PlayedGame.RunUntil(() => heard.Contains("saved"));

            Assert.Equal(new[] { "new game", "saved" }, heard);
            Assert.Equal(new[] { "before", "player", "data", "waiting", "after" }, stages);
            var zone = ObjectDatabase.Instance.GetObject<Zone>(GameConfiguration.Instance.StartZone);
            Assert.Equal(zone, ZoneManager.Instance.CurrentZone);
            // Exactly one entity carries the current-zone marker, so no entity from another zone
            // load is left behind.
            Assert.Equal(1, ECS.CreateReadOnlyQuery<CurrentZoneComponent>().CalculateEntityCount());
            // The player stands at the zone's spawn point, in the zone's object.
            Transform spawned = GameData.Instance.Player.transform;
            // Comparing a tuple checks position and parent in one assertion and reports both on
            // failure.
            Assert.Equal((new Vector3(4, 0, 2), zone.name), (spawned.position, spawned.parent.name));
            Assert.Equal(GameState.Normal, GameStateManager.Instance.CurrentGameState);
            // The story's first step: its tutorial over the HUD and its first quest tracked.
            PlayedGame.RunUntil(() => UIManager.IsCurrent<TutorialScreenUI>());
            // IsOpen and not IsCurrent, because the tutorial is the current screen and the HUD
            // stays open beneath it.
            Assert.True(UIManager.Instance.IsOpen<MainHUD>());
            Assert.Equal(new ConfigId { m_high = 33, m_low = 5 }, QuestManager.Instance.GetTrackedMainQuest().QuestConfig.Id);
            using NativeArray<Entity> players = ECS.CreateReadOnlyQuery<PlayerCharacterComponent>().ToEntityArray(Allocator.Temp);
            // Assert.Single fails on zero or several players and returns the only one; the using
            // releases the temporary array.
            Entity player = Assert.Single(players);
            Assert.Equal(PlayedGame.PLAYER_NAME, ECS.GetObject<EntityNameComponent>(player).Name);
            // The look chosen on the screen (the shipped choices: one head, one hair, one colour).
            var look = ECS.GetObject<CustomizationComponent>(player);
            // Sequence equality is order-sensitive: parts must come head then hair, while colour
            // schemes below come hair then head.
            Assert.Equal(new[] { CustomizationPartType.HEAD, CustomizationPartType.HAIR }, look.Parts.Select(part => part.Type));
            Assert.Equal(new[] { CustomizationPartType.HAIR, CustomizationPartType.HEAD }, look.ColorSchemes.Select(scheme => scheme.PartType));
            Assert.All(look.ColorSchemes, scheme => Assert.NotNull(ObjectDatabase.Instance.GetObject<CustomizationColorSchemeConfig>(scheme.Scheme)));
            Assert.Equal(CharacterPreviewController.Instance.TargetCharacter.GetGender(), ECS.Get<GenderComponent>(player).Gender);
            foreach (ResearchConfig research in ObjectDatabase.Instance.GetObjectsList<ResearchConfig>())
            {
                // The research's name is the failure message, so a failure names the research that
                // has no entity.
                Assert.True(ECS.Exists(ECS.GetExistingSystem<ResearchSystemGroup>().FindResearchEntity(research)), research.name);
            }
            // Finish pumps frames until the refresh task completes and rethrows any fault, so the
            // slot list read next reflects the save just written.
            PlayedGame.Finish(SaveManager.Instance.FileManager.Refresh());
            Assert.Equal(PlayedGame.PLAYER_NAME, SaveManager.Instance.FileManager.SaveSlots[0].Savefiles[0].Meta.PlayerName);
            // The log is checked for "Exception:" and "Error:", and the constructor started it
            // after its restart, so only this test's messages count.
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The player of a new game leaves the start zone through its way to the base camp: the crash
        /// landing is done in the story, the base camp loads with the player made there, and the
        /// story's base camp actions open the world map, its continent and zone.
        /// </summary>
        [Fact]
        public void TheNewGamesPlayerGoesOnFromTheStartZoneToTheBaseCampWhereTheStoryOpensTheWorldMap()
        {
            using var game = new PlayedGame(newGame: false);
            PlayedGame.NewGame();
            // The start zone's player object is kept so that a later check can show the base camp
            // load replaced it.
            GameObject inStartZone = GameData.Instance.Player;

            PlayedGame.LeaveTheStartZone();

            Assert.Equal(PlayedGame.BaseCamp, ZoneManager.Instance.CurrentZone);
            Assert.True(GameData.Instance.FirstZoneLoadAfterFinishMission0 && GameData.Instance.BaseCampUnlocked);
            Assert.Equal(StoryEvent.Mission_0_CrashLanding_Completed, StoryManager.Instance.CurrentStoryEvent);
            Assert.True(GameData.Instance.TryGetPlayer(out GameObject player) && player.activeInHierarchy);
            // Unity's overloaded equality makes a destroyed object equal null, so this holds once
            // the start zone's player is gone.
            Assert.True(inStartZone == null);
            Assert.Equal(PlayedGame.PLAYER_NAME, ECS.GetObject<EntityNameComponent>(GameData.Instance.PlayerEntity).Name);
            Assert.True(GameData.Instance.IsConsoleTypeUnlocked(BuildingConsoleType.WorldMap));
            WorldMapConfig map = GameConfiguration.Instance.WorldMap;
            Assert.True(WorldMapData.Instance.Continents[map.Continents[0]].IsUnlocked && WorldMapData.Instance.GetZone(map.Continents[0].Zones[0]).IsUnlocked);
            // A time scale of 1 shows the game is no longer paused once the tutorial is skipped.
            Assert.True(UIManager.IsCurrent<MainHUD>() && UnityEngine.Time.timeScale == 1f);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The screen's back button returns to the title menu before the character is confirmed;
        /// pressed while the confirmed character's creation runs, it leaves the screen where it is.
        /// </summary>
        [Fact]
        public void BackLeavesTheScreenOnlyBeforeTheCharacterIsConfirmed()
        {
            using var game = new PlayedGame(newGame: false);
            CharacterCustomizationScreen screen = PlayedGame.Open();
            ((OblelinButton)TestGame.Get(screen, "m_backButton")).OnClick.Invoke();
            // Waiting until the UI is not busy lets the transition finish before the screen is
            // opened again.
            PlayedGame.RunUntil(() => UIManager.IsCurrent<TitleMenuUI>() && !UIManager.Instance.IsBusy);
            Assert.True(UIManager.IsCurrent<TitleMenuUI>());

            screen = PlayedGame.Open();
            var heard = PlayedGame.Heard(("saved", SaveLoadEvents.SAVING_DONE));
            PlayedGame.Confirm(screen);
            ((OblelinButton)TestGame.Get(screen, "m_backButton")).OnClick.Invoke();
            // Ten frames give the back click time to act before the screen is checked.
            TestGame.RunFrames(10);

            Assert.Same(screen, UIManager.Instance.CurrentScreen);
            Assert.False(UIManager.Instance.IsBusy);
            // Waiting for the save shows that back did not stop the creation, and the game is
            // disposed only once the creation is done.
            PlayedGame.RunUntil(() => heard.Count > 0);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The random name button writes a shipped first name into the name field, which enables Confirm.
        /// </summary>
        [Fact]
        public void TheRandomNameButtonNamesThePlayer()
        {
            using var game = new PlayedGame(newGame: false);
            CharacterCustomizationScreen screen = PlayedGame.Open();

            TestGame.Click(screen, "RandomName");

            string name = screen.transform.Find("Name").GetComponent<TMP_InputField>().text;
            // A plain substring search of the raw JSON for the quoted name, without parsing the
            // file.
            Assert.Contains($"\"{name}\"", File.ReadAllText(Path.Combine(UnityEngine.Application.streamingAssetsPath, "Name", "FirstNames.json")));
            // The screen's private name field, read by reflection, must hold the same text as the
            // input field.
            Assert.Equal(name, TestGame.Get(screen, "m_playerName"));
            // PlayedGame.Confirm asserts the button starts disabled, so this shows the random name
            // alone enabled it.
            Assert.True(((OblelinButton)TestGame.Get(screen, "m_confirmButton")).Interactable);
        }
    }
}
