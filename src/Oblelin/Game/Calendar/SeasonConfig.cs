/*
 * Generates a season's day-by-day weather from a list of weathers, each with a frequency range.
 * Extreme weathers are placed first in a SpanContainer of free days, and each placement reserves
 * extra days on both sides so extreme events stay apart. A fresh container then blocks only the
 * extreme spans, and the other weathers are carved from what remains. Every day is then matched to
 * the span covering it, or else to the default weather, and given random daylight and wind from
 * that weather.
 */
using I2.Loc;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Oblelin.Engine.Database;
using Oblelin.Game.Weather;

namespace Oblelin.Game.Calendar
{
    [CreateAssetMenu(fileName = "Season", menuName = "Oblelin/Calendar/Season")]
    public class SeasonConfig : DatabaseObject
    {
        [SerializeField, Tooltip("Number of day in the season")]
        int m_duration = 30;
        [SerializeField]
        LocalizedString m_name;
        [SerializeField]
        WeatherConfig m_defaultWeather;
        /// <summary>
        /// Weathers that may appear; when this is null, every day uses the default weather.
        /// </summary>
        [SerializeField]
        WeatherOccurence[] m_weathers;

        [System.Serializable]
        struct WeatherOccurence
        {
            /// <summary>
            /// Bounds on how many placements are attempted per season; both ends are inclusive.
            /// </summary>
            public uint MinFrequency;
            public uint MaxFrequency;
            public WeatherConfig Weather;
        }

        public int Duration => m_duration;
        public string LocalizedName => m_name.ToString();

        public SeasonData GenerateSeason(SeasonData previous = null)
        {
            var dayDatas = new List<DayData>();
            var info = new List<(Span, WeatherConfig)>();
            if (m_weathers != null)
            {
                var extremeWeather = m_weathers.Where(w => w.Weather.IsExtremeWeather).ToList();

                SpanContainer spaceContainer;
                var spacing = Engine.SingletonScriptableObject<GameConfiguration>.Instance.Calendar.MinDaysBetweenExtemeWeather;
                // If the previous season had extreme weather near its end, this season's extreme
                // range starts later so the gap across the boundary still reaches the spacing.
                // With spacing 5 and a 30-day previous season whose last extreme day is 28, the
                // offset is 5 - (30 - 28) = 3.
                if (previous != null && previous.TryGetLastExtremeWeatherDay(out var day))
                {
                    var availableSpaceFromPrevious = UnityEngine.Mathf.Max(spacing - (previous.Duration - day), 0);
                    spaceContainer = new SpanContainer(availableSpaceFromPrevious, m_duration - availableSpaceFromPrevious);
                }
                else
                {
                    spaceContainer = new SpanContainer(m_duration);
                }

                // Add extreme weathers
                foreach (var weatherInfo in extremeWeather)
                {
                    // Random.Range with ints excludes its maximum, hence the + 1: MinFrequency 1
                    // and MaxFrequency 3 give 1, 2 or 3 attempts.
                    var frequency = UnityEngine.Random.Range((int)weatherInfo.MinFrequency, (int)weatherInfo.MaxFrequency + 1);
                    for (int i = 0; i < frequency; i++)
                    {
                        if (weatherInfo.Weather.TryGetRandomDuration(spaceContainer.MaxSpace, out var duration) &&
                            spaceContainer.TrySelectRandomSpan(duration, out var span))
                        {
                            // Reserves the chosen span widened by the spacing on each side, so
                            // later extreme weathers in this loop cannot land within that
                            // distance. A span starting at 10 and lasting 3 days, with spacing 5,
                            // reserves days 5 to 17.
                            spaceContainer.ReserveSpace(new Span(span.Start - spacing, span.Duration + (spacing * 2)));
                            info.Add((span, weatherInfo.Weather));
                        }
                        else
                        {
                            Debug.LogError($"Could not find an available space to create weather info {weatherInfo.Weather.name}");
                        }
                    }
                }

                // Fill remaining weather
                spaceContainer = new SpanContainer(m_duration);
                // The new container blocks only the extreme spans themselves, which leaves their
                // spacing margins free for ordinary weather.
                foreach (var (span, _) in info)
                {
                    spaceContainer.ReserveSpace(span);
                }

                // Add other weathers
                foreach (var weatherInfo in m_weathers.Where(w => !w.Weather.IsExtremeWeather).ToList())
                {
                    var frequency = UnityEngine.Random.Range((int)weatherInfo.MinFrequency, (int)weatherInfo.MaxFrequency + 1);
                    for (int i = 0; i < frequency; i++)
                    {
                        if (weatherInfo.Weather.TryGetRandomDuration(spaceContainer.MaxSpace, out var duration))
                        {
                            // Unlike the extreme pass, TryPutSpan removes exactly the chosen days
                            // from the free list.
                            if (spaceContainer.TrySelectRandomSpan(duration, out var span) && spaceContainer.TryPutSpan(span))
                            {
                                info.Add((new Span(span.Start, span.Duration), weatherInfo.Weather));
                            }
                            else
                            {
                                Debug.LogError($"Could not find an available space to create weather info {weatherInfo.Weather.name}");
                            }
                        }
                    }
                }
            }

            for (var i = 0; i < m_duration; i++)
            {
                // Last is exclusive, so a span starting at 4 and lasting 3 days covers days 4, 5
                // and 6.
                var weatherInfos = info.FindAll(w => i >= w.Item1.Start && i < w.Item1.Last);
                WeatherConfig weather = null;
                if (weatherInfos.Count == 0)
                {
                    weather = m_defaultWeather;
                }
                else
                {
                    weather = weatherInfos[0].Item2;
                    if (weatherInfos.Count > 1)
                    {
                        Debug.LogError("Found multiple weather candidates for same day, this is not possible.");
                    }
                }
                dayDatas.Add(new DayData()
                {
                    Daylight = weather.GetRandomDaylight(),
                    WindSpeed = weather.GetRandomWindSpeed(),
                    Weather = weather
                });
            }
            return new SeasonData(Id, dayDatas.ToArray());
        }
    }
}
