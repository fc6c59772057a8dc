/*
 * Per-day weather values. The weather is stored as a config id and resolved through the object
 * database on each read, so only the id is serialized.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Game.Weather;
using UnityEngine;

namespace Oblelin.Game.Calendar
{
    [Serializable]
    public struct DayData
    {
        [SerializeField]
        private ConfigId m_weatherId;

        public int Daylight;
        public int WindSpeed;
        public WeatherConfig Weather
        {
            get => ObjectDatabase.Instance.GetObject<WeatherConfig>(m_weatherId);
            set => m_weatherId = value.Id;
        }
    }
}
