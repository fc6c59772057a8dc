/*
 * Shows one game date as a phase icon and a text line with the season name and an ordinal day.
 * Setup picks the morning or evening sprite, or clears it for any other phase. It then looks up
 * the season in the global calendar configuration to build the label.
 */
using Oblelin.Engine;
using Oblelin.Game.Calendar;
using Oblelin.Game.Phase;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class CalendarDateUI : MonoBehaviour
    {
        [SerializeField] private TMP_Text m_dateText;
        [SerializeField] private Image m_dayPhaseIcon;

        [SerializeField] private Sprite m_morningIcon;

        [SerializeField] private Sprite m_eveningIcon;

        public void Setup(GameDate date)
        {
            if (date.DayPhase == DayPhase.Morning)
            {
                m_dayPhaseIcon.sprite = m_morningIcon;
            }
            else if (date.DayPhase == DayPhase.Evening)
            {
                m_dayPhaseIcon.sprite = m_eveningIcon;
            }
            else
            {
                m_dayPhaseIcon.sprite = null;
            }

            var season = GameConfiguration.Instance.Calendar.GetSeason(date.Season);
            m_dateText.text = $"{season.name} Season {date.DisplayDay}{GetDayParticle(date.DisplayDay)}";
        }

        /// <summary>
        /// The suffix depends only on the exact value: 1, 2 and 3 get st, nd and rd, and every
        /// other value gets th.
        /// </summary>
        private string GetDayParticle(int day)
        {
            switch (day)
            {
                case 1:
                    return "st";
                case 2:
                    return "nd";
                case 3:
                    return "rd";
                default:
                    return "th";
            }
        }
    }
}
