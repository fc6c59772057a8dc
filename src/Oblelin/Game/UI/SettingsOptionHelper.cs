/*
 * Static lookup tables for the settings UI. They map a category to the option keys it shows and a
 * key to its row type (slider or switch). For the volume keys, they give getter, setter and reset
 * delegates bound to the audio settings singleton.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Game.Settings;

namespace Oblelin.Game.UI
{
    public static class SettingsOptionHelper
    {
        /// <summary>
        /// The closures capture audioOption and reach OblelinAudioSettings.Instance only when they
        /// are invoked, never when they are created.
        /// </summary>
        private static SliderOptionData GetSoundOptionData(AudioSettingsOption audioOption)
        {
            return new SliderOptionData(
                () => { return OblelinAudioSettings.Instance.GetValue(audioOption); },
                (value) => { OblelinAudioSettings.Instance.SetValue(audioOption, value); },
                () => { OblelinAudioSettings.Instance.ResetValue(audioOption); });
        }

        /// <summary>
        /// Returns a new list on each call. Any category without a case, such as KeyBindings, gets
        /// an empty list.
        /// </summary>
        public static IReadOnlyList<OptionKey> GetOptionKeysOfCategory(OptionCategory category)
        {
            switch (category)
            {
                case OptionCategory.General:
                    return new List<OptionKey> { OptionKey.Language };
                case OptionCategory.Graphics:
                    return new List<OptionKey> {   OptionKey.VSync , OptionKey.AntialiasingMode, OptionKey.ShaderDetail
                                                 , OptionKey.DisplayMode, OptionKey.Resolution, OptionKey.ShadowQuality 
                                                 , OptionKey.SSAO, OptionKey.ReflectionQuality};
                case OptionCategory.Audio:
                    return new List<OptionKey>() { OptionKey.MasterVolume, OptionKey.AmbientVolume, OptionKey.MusicVolume, OptionKey.SfxVolume, OptionKey.VoiceVolume };
                default:
                    return new List<OptionKey>();
            }
        }

        /// <summary>
        /// Returns false for every key, so title rows always use the normal label.
        /// </summary>
        public static bool IsOptionKeySubtitleType(OptionKey key)
        {
            return false;
        }

        /// <summary>
        /// Only the five volume keys are sliders; every other key, including unknown ones, is
        /// treated as a switch.
        /// </summary>
        public static OptionType GetOptionType(OptionKey key)
        {
            switch (key)
            {
                case OptionKey.MasterVolume:
                case OptionKey.AmbientVolume:
                case OptionKey.MusicVolume:
                case OptionKey.SfxVolume:
                case OptionKey.VoiceVolume:
                {
                    return OptionType.ValueSlider;
                }
                default:
                    return OptionType.ValueSwitch;
            }
        }

        /// <summary>
        /// A bundle of delegates handed to a slider row. A default instance has all three set to
        /// null.
        /// </summary>
        public struct SliderOptionData
        {
            public Func<float> TryGetSavedValueFunc;
            public Action<float> SetValueAction;
            public Action ResetValueAction;

            public SliderOptionData(Func<float> tryGetSavedValueFunc, Action<float> setValueAction, Action resetValueAction)
            {
                this.TryGetSavedValueFunc = tryGetSavedValueFunc;
                this.SetValueAction = setValueAction;
                this.ResetValueAction = resetValueAction;
            }
        }

        /// <summary>
        /// Keys other than the five volume keys get a default instance with null delegates.
        /// ValueSliderOptionUI null-checks these, so such a row starts at 0 and its changes go
        /// nowhere.
        /// </summary>
        public static SliderOptionData GetSliderOptionData(OptionKey key)
        {
            switch (key)
            {
                case OptionKey.MasterVolume:
                    return GetSoundOptionData(AudioSettingsOption.MasterVolume);
                case OptionKey.AmbientVolume:
                    return GetSoundOptionData(AudioSettingsOption.AmbientVolume);
                case OptionKey.MusicVolume:
                    return GetSoundOptionData(AudioSettingsOption.MusicVolume);
                case OptionKey.SfxVolume:
                    // SfxVolume and VoiceVolume map to audio options with different names:
                    // SoundEffectsVolume and VoiceOverVolume.
                    return GetSoundOptionData(AudioSettingsOption.SoundEffectsVolume);
                case OptionKey.VoiceVolume:
                    return GetSoundOptionData(AudioSettingsOption.VoiceOverVolume);
                default:
                    return new SliderOptionData();
            }
        }
    }
}
