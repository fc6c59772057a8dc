/*
 * Value type for a date: the year, the season within the year and the day within the season (all
 * zero-based), plus the phase of the day. It converts to and from absolute day counts through the
 * global calendar config, and it gives full ordering, equality and day arithmetic.
 */
using System;
using Oblelin.Engine;
using Oblelin.Game.Phase;

namespace Oblelin.Game.Calendar
{
    [Serializable]
    public struct GameDate
    {
        public int Year;
        public int Day;
        public int Season;
        public DayPhase DayPhase;

        /// <summary>
        /// Fields are zero-based, so the display values add 1.
        /// </summary>
        public int DisplayDay => Day + 1;
        public int DisplayYear => Year + 1;
        public int TotalDisplayDay => TotalDay + 1;
        /// <summary>
        /// Ignores DayPhase. Year 1, season 1, day 7 with four 10-day seasons gives 40, plus 10,
        /// plus 7, which is 57.
        /// </summary>
        public int TotalDay
        {
            get
            {
                var config = GameConfiguration.Instance.Calendar;
                int totalDay = Year * config.DayPerYear;
                for (int i = 0; i < Season; i++)
                {
                    totalDay += config.GetSeason(i).Duration;
                }
                return totalDay + Day;
            }
        }

        /// <summary>
        /// The absolute season index wraps into the year, and Day comes from the out parameter: 57
        /// gives season index 5, so season 1, day 7 and year 1.
        /// </summary>
        public GameDate(int totalDay, DayPhase dayPhase)
        {
            var config = GameConfiguration.Instance.Calendar;
            Year = totalDay / config.DayPerYear;
            Season = config.GetSeasonIndexForDay(totalDay, out Day) % config.SeasonPerYear;
            DayPhase = dayPhase;
        }

        /// <summary>
        /// Takes an absolute season count: 5 with four seasons gives year 1, season 1.
        /// </summary>
        public GameDate(int season, int seasonDay, DayPhase dayPhase)
        {
            var config = GameConfiguration.Instance.Calendar;
            Year = season / config.SeasonPerYear;
            Season = season % config.SeasonPerYear;
            Day = seasonDay;
            DayPhase = dayPhase;
        }

        /// <summary>
        /// Compares the year, then the season, then the day, then the phase.
        /// </summary>
        public static bool operator <(GameDate a, GameDate b)
        {
            if (a.Year < b.Year) return true;
            if (a.Year == b.Year && a.Season < b.Season) return true;
            if (a.Year == b.Year && a.Season == b.Season && a.Day < b.Day) return true;
            if (a.Year == b.Year && a.Season == b.Season && a.Day == b.Day && a.DayPhase < b.DayPhase) return true;
            return false;
        }

        public static bool operator <=(GameDate a, GameDate b)
        {
            return a < b || a == b;
        }

        public static bool operator >(GameDate a, GameDate b)
        {
            return !(a <= b);
        }

        public static bool operator >=(GameDate a, GameDate b)
        {
            return !(a < b);
        }

        public static bool operator ==(GameDate a, GameDate b)
        {
            return a.Year == b.Year && a.Season == b.Season && a.Day == b.Day && a.DayPhase == b.DayPhase;
        }

        public static bool operator !=(GameDate a, GameDate b)
        {
            return !(a == b);
        }

        /// <summary>
        /// The result always has the Morning phase, so date + 0 changes an evening date to morning
        /// of the same day.
        /// </summary>
        public static GameDate operator -(GameDate date, int days)
        {
            return new GameDate(date.TotalDay - days, DayPhase.Morning);
        }

        public static GameDate operator +(GameDate date, int days)
        {
            return new GameDate(date.TotalDay + days, DayPhase.Morning);
        }

        public override bool Equals(object obj)
        {
            if(obj is GameDate other)
            {
                return this == other;
            }
            return base.Equals(obj);
        }

        /// <summary>
        /// Leaves out DayPhase, so dates that differ only in phase share a hash, which still agrees
        /// with ==.
        /// </summary>
        public override int GetHashCode()
        {
            return Year + Season + Day;
        }

        public override string ToString()
        {
            // Produces text such as "Morning of 8 <season asset name> 2, Day 58".
            return $"{DayPhase} of {DisplayDay} {GameConfiguration.Instance.Calendar.GetSeason(Season).name} {DisplayYear}, Day {TotalDisplayDay}";
        }
    }
}
