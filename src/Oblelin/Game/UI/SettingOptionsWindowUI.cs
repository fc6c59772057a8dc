/*
 * Shows the settings window: one tab per option category, a list of option rows for the selected
 * tab, and Save and Reset buttons. Graphics and general rows edit cached settings objects, which
 * Save passes to the settings managers to apply and store. Audio sliders write their values as
 * they move and save when a drag ends. Key binding rows go through InputManager. After each
 * change, RefreshButtonStates compares the current values with the stored and default ones to set
 * the buttons. Listeners added in OnEnable are removed in OnDisable, and closing the window
 * reapplies what the managers hold.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.Input;
using Oblelin.Game.Localization;
using Oblelin.Game.Settings;
using I2.Loc;
using UnityEngine;

namespace Oblelin.Game.UI 
{
    /// <summary>
    /// Screen that owns the option list and routes Save and Reset to whichever category tab is
    /// current.
    /// </summary>
    public class SettingOptionsWindowUI : UIScreen
    {
        #region Serialized Fields
        [SerializeField] private ListView       m_optionList;
        [SerializeField] private InputRebindOptionUI  m_inputRebindOptionPrefab;
        [SerializeField] private ValueSwitchOptionUI  m_valueSwitchOptionPrefab;
        [SerializeField] private ValueSliderOptionUI  m_valueSliderOptionPrefab;
        [SerializeField] private OblelinButton           m_backButton;
        [SerializeField] private OblelinSelectionGroup   m_tabGroup;
        [SerializeField] private OblelinButton           m_saveButton;
        [SerializeField] private OblelinButton           m_resetButton;
        #endregion


        #region Private Fields
        /// <summary>
        /// Rebuilt by SetupTab on every enable and after every save; a null value means no tab has
        /// been built yet.
        /// </summary>
        private SelectionList<OptionCategory> m_tabSelection;

        /// <summary>
        /// Working copy for the General tab, set from the manager in OnEnable and replaced by
        /// default data on reset; the option rows read and write it.
        /// </summary>
        private OblelinGeneralSettings m_cachedGeneralSettings;
        /// <summary>
        /// Working copy for the Graphics tab; RefreshButtonStates compares it with the manager's
        /// current and default data.
        /// </summary>
        private GraphicSettings m_cachedGraphicSettings;
        /// <summary>
        /// Drives SaveSettings, ResetToDefault and RefreshButtonStates; it holds the enum's default
        /// value until OnTabSelected first runs.
        /// </summary>
        private OptionCategory m_currentCategory;

        #endregion


        #region UIScreen Implementation
        private void OnEnable()
        {
            // Rebind and reset events can happen outside this window's own buttons, so the button
            // states are refreshed when they arrive.
            EventBus.AddListener<InputEvents.InputReboundPair>(InputEvents.INPUT_REBOUND, OnInputRebound);
            EventBus.AddListener(InputEvents.INPUT_RESET, OnInputReset);

            m_saveButton.OnClick.AddListener(SaveSettings);
            m_resetButton.OnClick.AddListener(ResetToDefault);
            m_backButton.OnClick.AddListener(OnBackButtonClicked);

            // The caches are set before SetupTab, because the rows built for the selected tab read
            // and write them.
            m_cachedGraphicSettings = GraphicSettingsManager.Instance.GraphicSettings;
            m_cachedGeneralSettings = OblelinGeneralSettingsManager.Instance.GeneralSettings;

            SetupTab();
            RefreshButtonStates();
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<InputEvents.InputReboundPair>(InputEvents.INPUT_REBOUND, OnInputRebound);
            EventBus.RemoveListener(InputEvents.INPUT_RESET, OnInputReset);

            m_saveButton.OnClick.RemoveListener(SaveSettings);
            m_resetButton.OnClick.RemoveListener(ResetToDefault);
            m_backButton.OnClick.RemoveListener(OnBackButtonClicked);
        }
        #endregion


        #region Tab Selection
        private void SetupTab()
        {
            // Keeps the tab index across rebuilds, so saving on a tab leaves that tab selected;
            // the first build uses index 0.
            var currentSelectedSongListTypeIndex = m_tabSelection?.HasSelected == true ? m_tabSelection.SelectedIndex : 0;
            m_tabSelection = new SelectionList<OptionCategory>(EnumTraits<OptionCategory>.Values, OnTabSelected);
            // Each tab button is labelled with its category's localized name instead of the
            // element's default setup.
            m_tabSelection.SetSetupOverride((component, element) => component.ISetup(GetTabLocalization(element)));
            m_tabSelection.Select(currentSelectedSongListTypeIndex);
            m_tabGroup.Setup(m_tabSelection);
        }

        /// <summary>
        /// Tab selection callback: records the category, rebuilds its rows and then updates the
        /// buttons for that category.
        /// </summary>
        private void OnTabSelected(OptionCategory category, bool instant)
        {
            m_currentCategory = category;
            RefreshCategoryOptions(category);
            RefreshButtonStates();
        }
        #endregion


        #region Option Contents Display
        private void RefreshCategoryOptions(OptionCategory category)
        {
            // Rows from the previous tab are removed before the new category's rows are added.
            m_optionList.Clear();
            switch (category)
            {
                case OptionCategory.KeyBindings:
                {
                    // Reloads bindings from stored preferences before the rows are built, so the
                    // rows are created after that reload.
                    InputManager.ResetToPlayerPrefs();
                    var inputs = SettingsKeyBindingConfig.Instance.KeyBindings;
                    foreach (var input in inputs)
                    {
                        m_optionList.Add(m_inputRebindOptionPrefab).Setup(input);
                    }
                    break;
                }
                case OptionCategory.General:
                {
                    DisplayGeneralSettings();
                    break;
                }
                case OptionCategory.Graphics:
                {
                    DisplayGraphicsSettings();
                    break;
                }
                // Covers every remaining category, but only keys whose type is ValueSlider get a
                // row. Going by SettingsOptionHelper, only Audio has such keys, and any other
                // category leaves the list empty.
                default:
                {
                    var optionKeys = SettingsOptionHelper.GetOptionKeysOfCategory(category);
                    foreach (var key in optionKeys)
                    {
                        var optionType = SettingsOptionHelper.GetOptionType(key);
                        if (optionType == OptionType.ValueSlider)
                            m_optionList.Add(m_valueSliderOptionPrefab).Setup(key, SaveAudioSettingsAction);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Passed to each slider as its save callback and run when a drag ends. It stores the audio
        /// values and enables Reset only while they differ from their defaults.
        /// </summary>
        private void SaveAudioSettingsAction()
        {
            OblelinAudioSettings.Instance.Save();
            bool needReset = OblelinAudioSettings.Instance.NeedReset();
            m_resetButton.Interactable = needReset;
        }

        /// <summary>
        /// Setter and getter both use the cached general settings. The setter refreshes the
        /// buttons, so Save lights up as soon as the cache differs from the manager's value.
        /// </summary>
        private void DisplayGeneralSettings()
        {
            m_optionList.Add(m_valueSwitchOptionPrefab)
                .Setup(OptionKey.Language, OblelinLanguageCode.Instance.GetAvailableLanguageCode(),
                    value => 
                    { 
                        m_cachedGeneralSettings.LanguageCode = value;
                        RefreshButtonStates();
                    },
                    () => 
                    {               
                        return m_cachedGeneralSettings.LanguageCode;
                    }
                );
        }

        /// <summary>
        /// Each row follows the same pattern: a list of candidate values, a setter that writes the
        /// cache and refreshes the buttons, and a getter that picks the row's starting value.
        /// </summary>
        private void DisplayGraphicsSettings()
        {
            m_optionList.Add(m_valueSwitchOptionPrefab)
                .Setup(OptionKey.VSync, typeof(VSyncType).GetEnumValues(),
                    value => 
                    { 
                        m_cachedGraphicSettings.VSyncType = value;
                        RefreshButtonStates();
                    },
                    () => 
                    {               
                        return m_cachedGraphicSettings.VSyncType;
                    }
                );

            m_optionList.Add(m_valueSwitchOptionPrefab)
                .Setup(OptionKey.AntialiasingMode, typeof(UnityEngine.Rendering.HighDefinition.HDAdditionalCameraData.AntialiasingMode).GetEnumValues(),
                    value => 
                    {    
                        m_cachedGraphicSettings.AntialiasingMode = value;
                        RefreshButtonStates();
                    },
                    () => 
                    {               
                        return m_cachedGraphicSettings.AntialiasingMode;
                    }
                );

            m_optionList.Add(m_valueSwitchOptionPrefab)
                .Setup(OptionKey.ShaderDetail, typeof(UnityEngine.Rendering.MaterialQuality).GetEnumValues(),
                    value => 
                    { 
                        m_cachedGraphicSettings.MaterialQuality = value;
                        RefreshButtonStates();
                    },
                    () => 
                    {               
                        return m_cachedGraphicSettings.MaterialQuality;
                    }
                );

            m_optionList.Add(m_valueSwitchOptionPrefab)
                .Setup(OptionKey.DisplayMode, typeof(FullScreenMode).GetEnumValues(),
                    value => 
                    { 
                        m_cachedGraphicSettings.DisplayMode = value;
                        RefreshButtonStates();
                    },
                    () => 
                    {               
                        return m_cachedGraphicSettings.DisplayMode;
                    }
                );

            m_optionList.Add(m_valueSwitchOptionPrefab)
                .Setup(OptionKey.Resolution, GraphicSettingsManager.Instance.PossibleResolutions,
                    value => 
                    { 
                        m_cachedGraphicSettings.Resolution = value;
                        RefreshButtonStates();
                    },
                    () => 
                    {               
                        return m_cachedGraphicSettings.Resolution;
                    }
                );

            m_optionList.Add(m_valueSwitchOptionPrefab)
                .Setup(OptionKey.ShadowQuality, typeof(Quality4Level).GetEnumValues(),
                    value => 
                    { 
                        m_cachedGraphicSettings.ShadowQuality = value;
                        RefreshButtonStates();
                    },
                    () => 
                    {               
                        return m_cachedGraphicSettings.ShadowQuality;
                    }
                );

            m_optionList.Add(m_valueSwitchOptionPrefab)
                .Setup(OptionKey.SSAO, typeof(QualityLevel).GetEnumValues(),
                    value => 
                    { 
                        m_cachedGraphicSettings.SSAOQuality = value;
                        RefreshButtonStates();
                    },
                    () => 
                    {               
                        return m_cachedGraphicSettings.SSAOQuality;
                    }
                );

            m_optionList.Add(m_valueSwitchOptionPrefab)
                .Setup(OptionKey.ReflectionQuality, new List<bool>{ false, true},
                    value => 
                    { 
                        m_cachedGraphicSettings.UseReflectionProbes = value;
                        RefreshButtonStates();
                    },
                    () => 
                    {               
                        return m_cachedGraphicSettings.UseReflectionProbes;
                    }
            );
        }
        #endregion


        #region Localization
        private LocalizedString GetTabLocalization(OptionCategory category)
        {
            return category.ToLocalizationKey();
        }
        #endregion 


        #region Callbacks
        private void OnInputReset()
        {
            RefreshButtonStates();
        }

        private void OnInputRebound(InputEvents.InputReboundPair inputReboundPair)
        {
            RefreshButtonStates();
        }
        #endregion


        #region Buttons Callbacks
        /// <summary>
        /// Graphics and General resets take effect at once: the cache is replaced with default data
        /// and then saved, with no separate Save click needed.
        /// </summary>
        private void ResetToDefault()
        {
            switch (m_currentCategory)
            {
                case OptionCategory.KeyBindings:
                    // withoutNotify is false, so the reset raises the input event, which also
                    // reaches OnInputReset; the mapping is then saved.
                    InputManager.ResetMappingToDefault(withoutNotify: false);
                    SaveSettings();
                    break;
                case OptionCategory.Graphics:
                    m_cachedGraphicSettings = GraphicSettingsManager.Instance.DefaultData;
                    SaveSettings();
                    break;
                case OptionCategory.General:
                    m_cachedGeneralSettings = OblelinGeneralSettingsManager.Instance.DefaultData;
                    SaveSettings();
                    break;
                default:
                {
                    // Audio and any other category: each row that is IResettable resets itself.
                    // Slider rows restore their stored value and re-read it one continuation
                    // later.
                    for (int i = 0; i < m_optionList.Count; i++)
                    {
                        if (m_optionList[i] is IResettable resetable)
                            resetable.Reset();
                    }

                    RefreshButtonStates();
                    break;
                }
            }
        }

        /// <summary>
        /// Audio has no case here because its rows save on drag end; for Audio this only refreshes
        /// the buttons and rebuilds the tabs.
        /// </summary>
        private void SaveSettings()
        {
            switch (m_currentCategory)
            {
                case OptionCategory.KeyBindings:
                    InputManager.SaveMapping();
                    break;
                case OptionCategory.Graphics:
                    GraphicSettingsManager.Instance.Apply(m_cachedGraphicSettings);
                    GraphicSettingsManager.Instance.Save();
                    break;
                case OptionCategory.General:
                    OblelinGeneralSettingsManager.Instance.Apply(m_cachedGeneralSettings);
                    OblelinGeneralSettingsManager.Instance.Save();
                    break;
            }
            RefreshButtonStates();
            // Rebuilds the tab group, keeping the current tab index through the logic in SetupTab.
            SetupTab();
        }

        private void RefreshButtonStates()
        {
            // Save is hidden on the Audio tab, since audio values are saved on each drag end.
            m_saveButton.gameObject.SetActive(m_currentCategory != OptionCategory.Audio);
            
            bool saveable = true;
            bool resettable = true;

            switch (m_currentCategory)
            {
                case OptionCategory.KeyBindings:
                    bool hasKeyBindingIllegal = InputManager.ExistsBindingIllegal();
                    // Key bindings can be saved only when some binding has a new override and none
                    // is illegal.
                    saveable = InputManager.ExistsNewBindingOverridden() && !hasKeyBindingIllegal;
                    resettable = InputManager.AreBindingsNotAllDefault();
                    break;
                case OptionCategory.Graphics:
                    // Save is enabled when the cache differs from the manager's current settings,
                    // and Reset when it differs from the defaults. With no edits on a tab that
                    // already matches its defaults, both stay disabled.
                    saveable = !m_cachedGraphicSettings.Equals(GraphicSettingsManager.Instance.GraphicSettings);
                    resettable = !m_cachedGraphicSettings.Equals(GraphicSettingsManager.Instance.DefaultData);
                    break;
                case OptionCategory.General:
                    saveable = !m_cachedGeneralSettings.Equals(OblelinGeneralSettingsManager.Instance.GeneralSettings);
                    resettable = !m_cachedGeneralSettings.Equals(OblelinGeneralSettingsManager.Instance.DefaultData);
                    break;
                case OptionCategory.Audio:
                    // Audio leaves saveable true, but the Save button is hidden on that tab
                    // anyway.
                    resettable = OblelinAudioSettings.Instance.NeedReset();
                    break;
            }

            m_saveButton.Interactable = saveable;
            m_resetButton.Interactable = resettable;
        }

        /// <summary>
        /// Reloads bindings from preferences and reapplies the settings the managers already hold,
        /// so edited cache values that were never saved are not carried past this call.
        /// </summary>
        public void ResetAll()
        {
            InputManager.ResetToPlayerPrefs();
            GraphicSettingsManager.Instance.Apply(GraphicSettingsManager.Instance.GraphicSettings);
            OblelinGeneralSettingsManager.Instance.Apply(OblelinGeneralSettingsManager.Instance.GeneralSettings);
        }
        #endregion

        private void OnBackButtonClicked()
        {
            // Clicks are ignored unless this window is the screen on top of the UI manager.
            if (UIManager.Instance.CurrentScreen != this)
                return;

            PlayScreenCancelSfx();
            CloseScreen();
        }

        protected override void OnClose()
        {
            // ResetAll runs before the base close logic, so stored settings are back in place as
            // the screen closes.
            ResetAll();
            base.OnClose();
        }
    }
}
