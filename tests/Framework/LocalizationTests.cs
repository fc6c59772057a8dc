using System.IO;
using I2.Loc;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game;
using Oblelin.Game.Localization;
using UnityEngine;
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
