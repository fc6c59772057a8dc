/*
 * Tests of the settings window, opened from the title menu and switched to one tab. OpenSettings
 * sets the title screen, clicks its Settings button, waits for the UI manager to finish, then
 * submits the tab whose position equals the category's number. Rows reads the option rows of one
 * type from the window's list view, in list order. Rebind submits a row's key button and then
 * presses and releases a key on the current keyboard. Each test registers undo steps that delete
 * the files it writes or restore the default keys and language.
 */
using System.IO;
using System.Linq;
using I2.Loc;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Input;
using Oblelin.Game.UI;
using Oblelin.Tests.SaveLoad;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

namespace Oblelin.Tests.Framework
{
    public class SettingsTests
    {
        /// <summary>
        /// A volume dragged in the settings window is saved when the drag ends, and the next
        /// session's audio bootstrap sets it again.
        /// </summary>
        [Fact]
        public void AVolumeSetInTheWindowIsRestoredNextSession()
        {
            using var scope = new FrameworkScope();
            // Deletes the saved audio file and resets the music parameter in the sound engine, so
            // later tests start at the default volume.
            scope.Undo(() =>
            {
                File.Delete(Path.Combine(Application.persistentDataPath, "Settings", "audio.json"));
                AkSoundEngine.ResetRTPCValue("music_volume");
            });
            SettingOptionsWindowUI window = OpenSettings(scope, OptionCategory.Audio);
            // The third slider row is taken as the music slider; the assert below reads the music
            // volume.
            var music = (OblelinCustomSlider)TestGame.Get(Rows<ValueSliderOptionUI>(window)[2], "m_valueSlider");

            music.Value = 0.4f;
            // Setting the value alone is not enough here; the save comes from the end of the drag.
            music.OnEndDrag(null);
            // Resetting the sound engine's value means the check can only pass if the bootstrap
            // reads the saved file and sets it again.
            AkSoundEngine.ResetRTPCValue("music_volume");
            new AudioSettingsBootstrap();

            // A slider value of 0.4 is read back as 40, checked to 3 decimal places.
            Assert.Equal(40f, OblelinAudioSettings.Instance.GetValue(AudioSettingsOption.MusicVolume), 3);
            Assert.DoesNotContain("Exception:", TestGame.Log);
        }

        /// <summary>
        /// Save is offered only for a change; saving applies and stores the language, Reset goes
        /// back to the default one.
        /// </summary>
        [Fact]
        public void TheLanguageIsSavedOnlyWhenChangedAndResetToTheDefault()
        {
            using var scope = new FrameworkScope();
            string file = Path.Combine(Application.persistentDataPath, "Settings", "general.json");
            scope.Undo(() =>
            {
                LocalizationManager.CurrentLanguageCode = "en";
                File.Delete(file);
            });
            // Setup runs before the window opens, and the save button starts disabled because
            // nothing has changed yet.
            OblelinGeneralSettingsManager.Instance.Setup();
            SettingOptionsWindowUI window = OpenSettings(scope, OptionCategory.General);
            var save = (OblelinButton)TestGame.Get(window, "m_saveButton");
            var reset = (OblelinButton)TestGame.Get(window, "m_resetButton");
            Assert.False(save.Interactable);

            ((Button)TestGame.Get(Rows<ValueSwitchOptionUI>(window)[0], "m_rightButton")).onClick.Invoke();
            Assert.True(save.Interactable);
            save.OnSubmit(null);

            Assert.Equal("zh-CN", LocalizationManager.CurrentLanguageCode);
            Assert.Contains("zh-CN", File.ReadAllText(file));
            // Once the change is stored, nothing is pending, so Save is disabled again.
            Assert.False(save.Interactable);
            reset.OnSubmit(null);
            Assert.Equal("en", LocalizationManager.CurrentLanguageCode);
        }

        /// <summary>
        /// A key rebound in the window stays once saved; an unsaved one is dropped when the window
        /// is cancelled.
        /// </summary>
        [Fact]
        public void ARebindIsKeptWhenSavedAndDroppedOnCancel()
        {
            using var scope = new FrameworkScope();
            SettingOptionsWindowUI window = OpenSettings(scope, OptionCategory.KeyBindings);
            // Resets the keys and saves them, so the stored file holds the defaults again for
            // later tests.
            scope.Undo(() =>
            {
                InputManager.ResetMappingToDefault();
                InputManager.SaveMapping();
            });
            var save = (OblelinButton)TestGame.Get(window, "m_saveButton");
            InputRebindOptionUI[] rows = Rows<InputRebindOptionUI>(window);

            // Row 0 is Interact and row 1 is Roll, as the asserts on their paths show.
            Rebind(rows[0], Key.F);
            Assert.True(save.Interactable);
            save.OnSubmit(null);
            Rebind(window, 1, Key.Q);
            // An unsaved rebind takes effect at once; only the window's cancel drops it.
            Assert.Equal("<Keyboard>/q", InputManager.General.Roll.bindings[0].effectivePath);
            // Cancel closes the window back to the title menu: Roll goes back to Space, and
            // Interact keeps the saved F.
            UIManager.Instance.OnCancel(null);
            FrameworkScope.RunUntil(() => !UIManager.Instance.IsBusy);

            Assert.Equal("<Keyboard>/f", InputManager.General.Interact.bindings[0].effectivePath);
            Assert.Equal("<Keyboard>/space", InputManager.General.Roll.bindings[0].effectivePath);
            Assert.IsType<TitleMenuUI>(UIManager.Instance.CurrentScreen);
            Assert.DoesNotContain("Exception:", TestGame.Log);
        }

        /// <summary>
        /// A key another action holds opens the choice window, whose question names both actions;
        /// its cancel leaves both keys as they were.
        /// </summary>
        [Fact]
        public void ARebindToAKeyInUseAsksToSwapAndItsCancelKeepsTheKeys()
        {
            using var scope = new FrameworkScope();
            SettingOptionsWindowUI window = OpenSettings(scope, OptionCategory.KeyBindings);
            scope.Undo(() => InputManager.ResetMappingToDefault());
            UIManager ui = UIManager.Instance;

            // Space is Roll's key, so rebinding Interact to it opens the double choice window
            // instead of applying it.
            Rebind(window, 0, Key.Space);
            FrameworkScope.RunUntil(() => ui.CurrentScreen is DoubleChoiceWindow && !ui.IsBusy);
            string question = ui.CurrentScreen.transform.Find("ContentParamsManager").GetComponent<TMP_Text>().text;
            Assert.Contains("Interact", question);
            Assert.Contains("Roll", question);
            TestGame.Click(ui.CurrentScreen, "CancelButton");
            // After cancel the settings window is current again, and both keys keep their
            // defaults, E and Space.
            FrameworkScope.RunUntil(() => ui.CurrentScreen == window && !ui.IsBusy);

            Assert.Equal("<Keyboard>/e", InputManager.General.Interact.bindings[0].effectivePath);
            Assert.Equal("<Keyboard>/space", InputManager.General.Roll.bindings[0].effectivePath);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The tab is picked by the category's number, so the tab order must match the order of
        /// OptionCategory's values.
        /// </summary>
        private static SettingOptionsWindowUI OpenSettings(FrameworkScope scope, OptionCategory tab)
        {
            UIManager ui = scope.UI();
            TestGame.Click(FrameworkScope.Pump(ui.SetScreen<TitleMenuUI>()), "SettingsButton");
            FrameworkScope.RunUntil(() => !ui.IsBusy);
            var window = (SettingOptionsWindowUI)ui.CurrentScreen;
            ((OblelinSelectionGroup)TestGame.Get(window, "m_tabGroup"))[(int)tab].OnSubmit(null);
            return window;
        }

        private static T[] Rows<T>(SettingOptionsWindowUI window) where T : Component
        {
            return ((ListView)TestGame.Get(window, "m_optionList")).AllInstancesOfType<T>().ToArray();
        }

        /// <summary>
        /// Picks the key binding row at the given position and rebinds it.
        /// </summary>
        private static void Rebind(SettingOptionsWindowUI window, int row, Key key) => Rebind(Rows<InputRebindOptionUI>(window)[row], key);

        /// <summary>
        /// Clicks the row's key button and presses the new key, as the player does.
        /// </summary>
        private static void Rebind(InputRebindOptionUI row, Key key)
        {
            ((OblelinButton)TestGame.Get(row, "m_oblelinSelectionButton")).OnSubmit(null);
            // A full press and release is sent, so the row waiting for a key receives it as the
            // player would.
            Keyboard.current[key].SetValue(1f);
            Keyboard.current[key].SetValue(0f);
        }
    }
}
