using UnityEngine;

namespace Oblelin.Game
{
    /// <summary>
    /// Settings of one time of day and weather pair: the energy multipliers it applies and its
    /// ambient sound. Found by the pair's key among the configs in Resources; null when none has it.
    /// </summary>
    [CreateAssetMenu(menuName = "Oblelin/Configs/SceneWeatherConfig")]
    public class SceneWeatherConfig : ScriptableObject
    {
        [SerializeField]
        private TimeOfDay m_timeOfDay;
        [SerializeField]
        private WeatherType m_weatherType;
        [SerializeField]
        private float m_windPowerMultiplier = 1f;
        [SerializeField]
        private float m_solarPowerMultiplier = 1f;
        [SerializeField]
        private AK.Wwise.Event m_ambientSoundStart;
        [SerializeField]
        private AK.Wwise.Event m_ambientSoundStop;

        public float WindPowerMultiplier => m_windPowerMultiplier;
        public float SolarPowerMultiplier => m_solarPowerMultiplier;
        public AK.Wwise.Event AmbientSoundStart => m_ambientSoundStart;
        public AK.Wwise.Event AmbientSoundStop => m_ambientSoundStop;

        public static SceneWeatherConfig Get(long key)
        {
            foreach (SceneWeatherConfig config in UnityEngine.Resources.LoadAll<SceneWeatherConfig>("/"))
            {
                if (SceneWeatherData.GetKey(config.m_timeOfDay, config.m_weatherType) == key)
                {
                    return config;
                }
            }

            return null;
        }
    }
}
