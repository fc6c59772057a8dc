using System.IO;
using System.Linq;
using Game.General.Scripts.CharacterCustomization.Runtime;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game;
using Oblelin.Game.Character;
using Oblelin.Game.Character.UI;
using Oblelin.Game.CharacterCustomization;
using Oblelin.Game.Research;
using Oblelin.Game.SaveLoad;
using Oblelin.Game.UI;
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
            CharacterCustomizationScreen screen = Open();
            var heard = PlayedGame.Heard(("new game", GameEvents.NEW_GAME), ("saved", SaveLoadEvents.SAVING_DONE));
            var shown = CharacterPreviewController.Instance.TargetCharacter.GetGender();
            TestGame.Click(screen, "Gender/RollRight");
            Assert.NotEqual(shown, CharacterPreviewController.Instance.TargetCharacter.GetGender());

            Confirm(screen);
            PlayedGame.RunUntil(() => heard.Contains("saved"));

            Assert.Equal(new[] { "new game", "saved" }, heard);
            Assert.Equal(ObjectDatabase.Instance.GetObject<Zone>(GameConfiguration.Instance.StartZone), ZoneManager.Instance.CurrentZone);
            Assert.True(UIManager.IsCurrent<MainHUD>());
            using NativeArray<Entity> players = ECS.CreateReadOnlyQuery<PlayerCharacterComponent>().ToEntityArray(Allocator.Temp);
            Entity player = Assert.Single(players);
            Assert.Equal(PlayedGame.PLAYER_NAME, ECS.GetObject<EntityNameComponent>(player).Name);
            // The look chosen on the screen (the shipped choices: one head, one hair, one colour).
            var look = ECS.GetObject<CustomizationComponent>(player);
            Assert.Equal(new[] { CustomizationPartType.HEAD, CustomizationPartType.HAIR }, look.Parts.Select(part => part.Type));
            Assert.Equal(new[] { CustomizationPartType.HAIR, CustomizationPartType.HEAD }, look.ColorSchemes.Select(scheme => scheme.PartType));
            Assert.All(look.ColorSchemes, scheme => Assert.NotNull(ObjectDatabase.Instance.GetObject<CustomizationColorSchemeConfig>(scheme.Scheme)));
            Assert.Equal(CharacterPreviewController.Instance.TargetCharacter.GetGender(), ECS.Get<GenderComponent>(player).Gender);
            foreach (ResearchConfig research in ObjectDatabase.Instance.GetObjectsList<ResearchConfig>())
            {
                Assert.True(ECS.Exists(ECS.GetExistingSystem<ResearchSystemGroup>().FindResearchEntity(research)), research.name);
            }
            PlayedGame.Finish(SaveManager.Instance.FileManager.Refresh());
            Assert.Equal(PlayedGame.PLAYER_NAME, SaveManager.Instance.FileManager.SaveSlots[0].Savefiles[0].Meta.PlayerName);
            PlayedGame.AssertCleanLog();
        }

        [Fact]
        public void BackLeavesTheScreenOnlyBeforeTheCharacterIsConfirmed()
        {
            using var game = new PlayedGame(newGame: false);
            int backs = 0;
            CharacterCustomizationScreen screen = Open();
            screen.SetCancelOverride(() => backs++);
            var back = (OblelinButton)TestGame.Get(screen, "m_backButton");
            var heard = PlayedGame.Heard(("saved", SaveLoadEvents.SAVING_DONE));

            back.OnClick.Invoke();
            Confirm(screen);
            back.OnClick.Invoke();
            PlayedGame.RunUntil(() => heard.Count > 0);

            Assert.Equal(1, backs);
        }

        /// <summary>
        /// The random name button writes a shipped first name into the name field, which enables Confirm.
        /// </summary>
        [Fact]
        public void TheRandomNameButtonNamesThePlayer()
        {
            using var game = new PlayedGame(newGame: false);
            CharacterCustomizationScreen screen = Open();

            TestGame.Click(screen, "RandomName");

            string name = screen.transform.Find("Name").GetComponent<TMP_InputField>().text;
            Assert.Contains($"\"{name}\"", File.ReadAllText(Path.Combine(UnityEngine.Application.streamingAssetsPath, "Name", "FirstNames.json")));
            Assert.Equal(name, TestGame.Get(screen, "m_playerName"));
            Assert.True(((OblelinButton)TestGame.Get(screen, "m_confirmButton")).Interactable);
        }

        /// <summary>
        /// The character creation screen, opened from the title menu as the start shows it; the
        /// title menu readies the UI scene with the character preview the screen drives.
        /// </summary>
        private static CharacterCustomizationScreen Open()
        {
            TestGame.Click(TestGame.Await(UIManager.Instance.SetScreen<TitleMenuUI>(TransitionType.Sequential)), "StartButton");
            PlayedGame.RunUntil(() => UIManager.IsCurrent<CharacterCustomizationScreen>() && !UIManager.Instance.IsBusy);
            return (CharacterCustomizationScreen)UIManager.Instance.CurrentScreen;
        }

        /// <summary>
        /// The player types the name into the screen's name field, which enables Confirm, and clicks it.
        /// </summary>
        private static void Confirm(CharacterCustomizationScreen screen)
        {
            var confirm = (OblelinButton)TestGame.Get(screen, "m_confirmButton");
            Assert.False(confirm.Interactable);
            screen.transform.Find("Name").GetComponent<TMP_InputField>().text = PlayedGame.PLAYER_NAME;
            TestGame.Click(screen, "Confirm");
        }
    }
}
