/*
 * Reads, writes and resets the five user volume RTPCs in Wwise and persists them as JSON under the
 * persistent data path. AudioSettingsOption values map to RTPC names by their position in
 * m_options. Save and Load route every option through GetValue and SetValue, so the live Wwise
 * values are the working store between saving and loading.
 */
using UnityEngine;
using System.IO;
using Sirenix.Serialization;
using Unity.Serialization.Json;
using System.Runtime.InteropServices;
using Unity.Properties;

namespace Oblelin.Engine
{
    public partial class OblelinAudioSettings : Singleton<OblelinAudioSettings>
    {
        private const string MASTER_RTPC = "master_volume";
        private const string AMB_RTPC = "amb_volume";
        private const string MUSIC_RTPC = "music_volume";
        private const string SFX_RTPC = "sfx_volume";
        private const string VO_RTPC = "vo_volume";
        /// <summary>
        /// The order must match AudioSettingsOption's numeric values, because GetRtpcName indexes
        /// this array with the cast enum; a value past the end throws.
        /// </summary>
        readonly private string[] m_options =
        {
            "master_volume", 
            "amb_volume", 
            "music_volume", 
            "sfx_volume",
            "vo_volume",
        };
        private string GetRtpcName(AudioSettingsOption option)
        {
            var index = (int)option;
            return m_options[index];
        }
        public float GetValue(AudioSettingsOption option)
        {
            var rtpcName = GetRtpcName(option);
            // Queries the RTPC globally, with no game object, asking for one value. On failure the
            // error is logged and outValue is still returned.
            var numValues = 1;
            float outValue;
            if (AkSoundEngine.GetRTPCValue(rtpcName, null, 0, out outValue, ref numValues) != AKRESULT.AK_Success)
            {
                Debug.LogError($"[SOUND] Failed to get {rtpcName} rtpc value");
            }
            return outValue;
        }
        public bool NeedReset()
        {
            foreach (var value in EnumTraits<AudioSettingsOption>.Values)
            {
                // Any option below 99 means a reset is needed: a master volume of 80, for example,
                // returns true at once without checking the rest.
                if (GetValue(value) < 99.0f)
                {
                    return true;
                }
            }
            return false;
        }
        public void SetValue(AudioSettingsOption option, float value)
        {
            var rtpcName = GetRtpcName(option);
            if (AkSoundEngine.SetRTPCValue(rtpcName, value) != AKRESULT.AK_Success)
            {
                Debug.LogError($"[SOUND] Failed to set {rtpcName} rtpc value to {value}");
            }
        }
        public void ResetValue(AudioSettingsOption option)
        {
            var rtpcName = GetRtpcName(option);
            if (AkSoundEngine.ResetRTPCValue(rtpcName) != AKRESULT.AK_Success)
            {
                Debug.LogError($"[SOUND] Failed to reset {rtpcName} rtpc value");
            }
        }
        private const string SETTINGS_FOLDER = "Settings";
        private const string AUDIO_SETTINGS_FILENAME = "audio.json";
        [StructLayout(LayoutKind.Explicit), GeneratePropertyBag]
        internal partial struct AudioSettingsData
        {
            /// <summary>
            /// Five floats at consecutive 4-byte offsets, one per option, in the same order as
            /// m_options.
            /// </summary>
            [FieldOffset(0)] public float MasterVolume;
            [FieldOffset(4)] public float AmbientVolume;
            [FieldOffset(8)] public float MusicVolume;
            [FieldOffset(12)] public float SoundEffectsVolume;
            [FieldOffset(16)] public float VoiceOverVolume;
        }
        public void Save()
        {
            var settingsData = new AudioSettingsData
            {
                MasterVolume = GetValue(AudioSettingsOption.MasterVolume),
                AmbientVolume = GetValue(AudioSettingsOption.AmbientVolume),
                MusicVolume = GetValue(AudioSettingsOption.MusicVolume),
                SoundEffectsVolume = GetValue(AudioSettingsOption.SoundEffectsVolume),
                VoiceOverVolume = GetValue(AudioSettingsOption.VoiceOverVolume),
            };
            
            // Creates the Settings folder if needed, then overwrites audio.json with the current
            // live values.
            var path = Path.Combine(Application.persistentDataPath, SETTINGS_FOLDER);
            Directory.CreateDirectory(path);
            
            var json = JsonSerialization.ToJson(settingsData);
            File.WriteAllText(Path.Combine(path, AUDIO_SETTINGS_FILENAME), json);
        }
        public void Load()
        {
            var path = Path.Combine(Application.persistentDataPath, SETTINGS_FOLDER);
            Directory.CreateDirectory(path);
            var filePath = Path.Combine(path, AUDIO_SETTINGS_FILENAME);
            // With no saved file, the RTPCs keep whatever values Wwise already holds.
            if (!File.Exists(filePath))
            {
                return;
            }
            
            var json = File.ReadAllText(filePath);
            
            var settingsData = JsonSerialization.FromJson<AudioSettingsData>(json);

            // Each saved value is pushed back into Wwise through SetValue, which logs a failure
            // per option rather than stopping.
            foreach (var option in EnumTraits<AudioSettingsOption>.Values)
            {
                SetValue(option, settingsData[option]);
            }
        }
    }
}
