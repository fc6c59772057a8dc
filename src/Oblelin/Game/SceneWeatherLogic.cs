/*
 * One weather preset in the scene: its GameObject and its ambient sound are switched together, and
 * its time and weather pair gives the key used to find it and its config.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using UnityEngine;

namespace Oblelin.Game
{
    public class SceneWeatherLogic : MonoBehaviour
    {
        [SerializeField]
        private bool m_include = true;
        [SerializeField]
        private TimeOfDay m_timeOfDay;
        [SerializeField]
        private WeatherType m_weatherType;

        public bool Include => m_include;

        public virtual void SetEnabled(bool value)
        {
            gameObject.SetActive(value);

            SetSoundEnabled(value);
        }

        private void SetSoundEnabled(bool value)
        {
            var config = SceneWeatherConfig.Get(SceneWeatherData.GetKey(m_timeOfDay, m_weatherType));

            // Posts the config's start or stop ambient event on the MusicManager object; nothing
            // is posted if the event is invalid or no MusicManager exists.
            AK.Wwise.Event ambientWwiseEvent = value ? config.AmbientSoundStart : config.AmbientSoundStop;
            MusicManager musicManager = MusicManager.Instance;
            if (ambientWwiseEvent.IsValid() && musicManager != null)
            {
                ambientWwiseEvent.Post(musicManager.gameObject);
            }
        }

        private void OnDestroy()
        {
            // The ambient sound is stopped when the preset is destroyed.
            SetSoundEnabled(false);
        }

        public long GetKey()
        {
            return SceneWeatherData.GetKey(m_timeOfDay, m_weatherType);
        }
    }
}
