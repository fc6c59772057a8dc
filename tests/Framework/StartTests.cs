using System.Diagnostics;
using System.IO;
using Oblelin.Engine.UI;
using Oblelin.Game.App;
using Oblelin.Game.SaveLoad;
using Oblelin.Game.UI;
using UnityEngine;
using Xunit;

namespace Oblelin.Tests.Framework
{
    public class StartTests
    {
        /// <summary>
        /// The program's own start, in a process of its own as the player runs it: GameStartup boots the
        /// game to its end and shows the title menu, and quitting goes through the game's release of its resources.
        /// </summary>
        [Fact]
        public void HostStartsTheGameAndQuits()
        {
            string folder = Path.GetDirectoryName(typeof(StartTests).Assembly.Location);
            var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(folder, "Host.dll")}\" 120")
            {
                RedirectStandardOutput = true,
                WorkingDirectory = folder
            };
            string saves = Path.Combine(Path.GetTempPath(), "oblelin-start-" + System.Guid.NewGuid().ToString("N"));
            start.Environment["OBLELIN_PERSISTENT_DATA_PATH"] = saves;

            using Process host = Process.Start(start);
            string output = host.StandardOutput.ReadToEnd();
            Assert.True(host.WaitForExit(120000), "the host did not end");

            Assert.Equal(0, host.ExitCode);
            Assert.Contains("frames the game is initialized; screen: TitleMenuUI.", output);
            Assert.Contains("the player has quit", output);
            Assert.DoesNotContain("Exception:", output);
            Assert.DoesNotContain("Error:", output);
            // The save manager is the last thing GameInitialization makes; it writes its autosave settings.
            Assert.True(File.Exists(Path.Combine(saves, "Saves", "autosave-settings.json")));
        }

        /// <summary>
        /// The title menu, as the start shows it over the shipped config scene: its settings button opens
        /// the settings window, whose Back button returns to the title.
        /// </summary>
        [Fact]
        public void TheTitleMenuOpensTheSettingsAndBackReturnsToIt()
        {
            using var scope = new FrameworkScope();
            UIManager ui = scope.UI();
            TitleMenuUI title = FrameworkScope.Pump(ui.SetScreen<TitleMenuUI>(TransitionType.Sequential));

            TestGame.Click(title, "SettingsButton");
            FrameworkScope.RunUntil(() => !ui.IsBusy);
            var settings = Assert.IsType<SettingOptionsWindowUI>(ui.CurrentScreen);
            ((OblelinButton)TestGame.Get(settings, "m_backButton")).OnSubmit(null);
            FrameworkScope.RunUntil(() => !ui.IsBusy);

            Assert.Same(title, ui.CurrentScreen);
            Assert.DoesNotContain("Exception:", TestGame.Log);
            Assert.DoesNotContain("Error:", TestGame.Log);
        }

        /// <summary>
        /// On a new install, with no save in the save folder, the title menu's Continue is not
        /// interactable (its reactor on the menu's empty state).
        /// </summary>
        [Fact]
        public void TheTitleMenusContinueIsNotInteractableOnANewInstall()
        {
            using var scope = new FrameworkScope();
            string saves = SaveSystemPaths.GetFolderPath();
            string kept = saves + "-kept";
            if (Directory.Exists(saves))
            {
                Directory.Move(saves, kept);
            }
            // The save folder the game's start makes on a new install, with no save in it.
            Directory.CreateDirectory(saves);
            try
            {
                UIManager ui = scope.UI();
                TitleMenuUI title = FrameworkScope.Pump(ui.SetScreen<TitleMenuUI>(TransitionType.Sequential));
                var continueButton = title.transform.Find("ContinueButton").GetComponent<OblelinButton>();
                FrameworkScope.RunUntil(() => title.GetComponent<UIEventDispatcher>().State.IsActive(UIEvent.IsEmpty));

                Assert.False(continueButton.Interactable);
                Assert.DoesNotContain("Error:", TestGame.Log);
            }
            finally
            {
                Directory.Delete(saves, true);
                if (Directory.Exists(kept))
                {
                    Directory.Move(kept, saves);
                }
            }
        }

        /// <summary>
        /// The title menu's quit button asks the player to quit, through the game's quit; the request is
        /// taken back before a frame runs, as its handling would end the one game of the tests (the host
        /// test quits a game of its own).
        /// </summary>
        [Fact]
        public void TheTitleMenusQuitButtonQuits()
        {
            using var scope = new FrameworkScope();
            UIManager ui = scope.UI();
            TitleMenuUI title = FrameworkScope.Pump(ui.SetScreen<TitleMenuUI>(TransitionType.Sequential));

            TestGame.Click(title, "QuitButton");
            bool requested = Application.s_QuitRequested;
            bool quitting = AppHelper.Quitting;
            Application.s_QuitRequested = false;
            AppHelper.CancelQuit();

            Assert.True(requested);
            Assert.True(quitting);
        }
    }
}
