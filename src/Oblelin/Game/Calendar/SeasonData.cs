/*
 * Stores one generated season as the database id of its SeasonConfig plus an array of day entries.
 * Config looks the id up in the ObjectDatabase on every access, and Duration is the array length.
 */
using UnityEngine;
using Oblelin.Engine.Database;

namespace Oblelin.Game.Calendar
{
    public class SeasonData
    {
        [SerializeField]
        ConfigId m_seasonId;
        [SerializeField]
        DayData[] m_days;

        public SeasonConfig Config => Engine.SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<SeasonConfig>(m_seasonId);

        internal SeasonData(ConfigId id, DayData[] days)
        {
            m_seasonId = id;
            m_days = days;
        }
        public SeasonData() { }
        public DayData this[int day] => m_days[day];
        public int Duration => m_days.Length;

        public bool TryGetLastExtremeWeatherDay(out int day)
        {
            // Scans backwards from the last day, so the first match is the latest extreme day; day
            // is 0 when none is found.
            for (int i = Duration - 1; i >= 0; i--)
            {
                if (this[i].Weather.IsExtremeWeather)
                {
                    day = i;
                    return true;
                }
            }

            day = 0;
            return false;
        }
    }
}
