/*
 * Shows a saving indicator between the save-start and save-done events while Update cycles a row
 * of dots by game time. The widget starts hidden, and its event listeners are added in Start and
 * removed in OnDestroy.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.SaveLoad;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class SavingNotificationWidget : UIWidget
    {
        [SerializeField] private TextTarget m_dots;
        [SerializeField] private float m_dotDuration = 0.5f;
        [SerializeField] private int m_dotCount = 3;

        private void Start()
        {
            HideInstant();

            EventBus.AddListener(SaveLoadEvents.SAVING_START, OnSavingStart);
            EventBus.AddListener(SaveLoadEvents.SAVING_DONE, OnSavingDone);
        }

        private void OnDestroy()
        {
            EventBus.RemoveListener(SaveLoadEvents.SAVING_START, OnSavingStart);
            EventBus.RemoveListener(SaveLoadEvents.SAVING_DONE, OnSavingDone);
        }

        private void OnSavingStart()
        {
            Show();
        }

        private void OnSavingDone()
        {
            Hide();
        }

        private void Update()
        {
            // A cycle has m_dotCount + 1 steps so that it includes the empty state. With 3 dots
            // and 0.5 s per step, Time.time 5.3 gives 5.3 % 2 = 1.3, then floor(1.3 / 2 * 4) = 2,
            // so ".." is shown.
            var totalDots = m_dotCount + 1;
            var time = Time.time % (m_dotDuration * totalDots);
            var dotCount = Mathf.FloorToInt((time / (m_dotDuration * totalDots)) * totalDots);
            m_dots.Set(new string('.', dotCount));
        }
    }
}
