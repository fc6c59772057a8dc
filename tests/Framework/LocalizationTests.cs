using System.IO;
using System.Linq;
using I2.Loc;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game;
using Oblelin.Game.Localization;
using Oblelin.Game.Settings;
using Oblelin.Game.UI;
using Oblelin.Tests.SaveLoad;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Oblelin.Tests.Framework
{
    public class LocalizationTests
    {
        private static string GeneralFile => Path.Combine(Application.persistentDataPath, "Settings", "general.json");

        /// <summary>
        /// The language saved in the general settings is applied when the game starts; texts then
        /// read in it, with the current day and the interact key filled in.
        /// </summary>
        [Fact]
        public void TheSavedLanguageAppliesAtStartWithLiveParameters()
        {
            using var scope = Language(scope => File.WriteAllText(GeneralFile, "{\"LanguageCode\":\"zh-CN\"}"));
            scope.World();
            scope.UI();

            EventBus.Dispatch(GameStartupEvents.GAME_STARTED);

            Assert.Equal("zh-CN", LocalizationManager.CurrentLanguageCode);
            Assert.Equal("第1天", ((LocalizedString)"UI/ui_calendar_day").ToString());
            Assert.Equal("按E互动", ((LocalizedString)"UI/ui_prompt_interact").ToString());
        }

        /// <summary>
        /// The platform's language is taken only when no settings file was read, and only once.
        /// </summary>
        [Fact]
        public void ThePlatformLanguageAppliesOnlyOnceAndWithoutASavedChoice()
        {
            using var scope = Language(scope => File.Delete(GeneralFile));
            EventBus.Dispatch(GameStartupEvents.GAME_STARTED);
            OblelinGeneralSettingsManager settings = OblelinGeneralSettingsManager.Instance;

            settings.SetPlatformLanguage("zh-CN");
            settings.SetPlatformLanguage("en");
            Assert.Equal("zh-CN", LocalizationManager.CurrentLanguageCode);

            settings.Save();
            Destroy<OblelinGeneralSettingsManager>();
            OblelinGeneralSettingsManager.Instance.Setup();
            OblelinGeneralSettingsManager.Instance.SetPlatformLanguage("en");
            Assert.Equal("zh-CN", LocalizationManager.CurrentLanguageCode);
        }

        /// <summary>
        /// In a new game's base camp the player opens the settings from the pause menu and switches
        /// the language on the general tab, whose row reads in it once saved; back on the HUD, the
        /// quest tracker's quest and objective read in it.
        /// </summary>
        [Fact]
        public void ALanguageSwitchedInTheSettingsChangesTheQuestTrackersTexts()
        {
            using var game = new PlayedGame();
            try
            {
                UIManager ui = UIManager.Instance;
                MainHUD hud = FrameworkScope.Pump(ui.SetScreen<MainHUD>());
                string[] Texts(Component view) => view.GetComponentsInChildren<TMP_Text>().Select(text => text.text).ToArray();
                FrameworkScope.RunUntil(() => Texts(hud.transform.Find("QuestTracker/Main")).FirstOrDefault() == "Aim for promotion");
                Assert.Equal(new[] { "Aim for promotion", "Look at the ranks" }, Texts(hud.transform.Find("QuestTracker/Main")).Take(2));
                ui.OnCancel(null);
                FrameworkScope.RunUntil(() => ui.CurrentScreen is PauseMenuUI && !ui.IsBusy);
                TestGame.Click(ui.CurrentScreen, "SettingsButton");
                FrameworkScope.RunUntil(() => ui.CurrentScreen is SettingOptionsWindowUI && !ui.IsBusy);
                var settings = (SettingOptionsWindowUI)ui.CurrentScreen;
                ((OblelinSelectionGroup)TestGame.Get(settings, "m_tabGroup"))[(int)OptionCategory.General].OnSubmit(null);
                var language = ((ListView)TestGame.Get(settings, "m_optionList")).AllInstancesOfType<ValueSwitchOptionUI>().Single();
                Assert.Equal(new[] { "Language", null, "English" }, Texts(language));

                ((Button)TestGame.Get(language, "m_rightButton")).onClick.Invoke();
                ((OblelinButton)TestGame.Get(settings, "m_saveButton")).OnSubmit(null);
                Assert.Equal(new[] { "语言", null, "简体中文" }, Texts(language));
                ui.OnCancel(null);
                FrameworkScope.RunUntil(() => ui.CurrentScreen is PauseMenuUI && !ui.IsBusy);
                TestGame.Click(ui.CurrentScreen, "ResumeButton");
                FrameworkScope.RunUntil(() => ui.CurrentScreen is MainHUD && !ui.IsBusy);

                Assert.Equal(new[] { "争取晋升", "查看军衔" }, Texts(hud.transform.Find("QuestTracker/Main")).Take(2));
                PlayedGame.AssertCleanLog();
            }
            finally
            {
                LocalizationManager.CurrentLanguageCode = "en";
                File.Delete(GeneralFile);
            }
        }

        [Fact]
        public void DayParametersTakeOffsetsBeforeSetValues()
        {
            using var scope = new FrameworkScope();
            scope.World();
            scope.UI();
            OblelinLocalizationManager parameters = OblelinLocalizationManager.Instance;

            parameters.SetParameter("CURRENT_DAY", "never");
            parameters.SetParameter("NAME", "Ada");

            Assert.Equal("4", parameters.GetParameterValue("CURRENT_DAY+3"));
            Assert.Equal("Ada", parameters.GetParameterValue("NAME"));
            Assert.Null(parameters.GetParameterValue("General.Unknown"));
        }

        /// <summary>
        /// A scope with a fresh settings manager and the settings file as given; the language and
        /// settings are reset at the end.
        /// </summary>
        private static FrameworkScope Language(System.Action<FrameworkScope> file)
        {
            var scope = new FrameworkScope();
            Directory.CreateDirectory(Path.GetDirectoryName(GeneralFile));
            Destroy<OblelinGeneralSettingsManager>();
            file(scope);
            scope.Undo(() =>
            {
                LocalizationManager.CurrentLanguageCode = "en";
                File.Delete(GeneralFile);
                Destroy<OblelinGeneralSettingsManager>();
            });
            return scope;
        }

        private static void Destroy<T>() => SingletonReflection.GetDestroyMethod(typeof(T)).Invoke(null, null);
    }
}
