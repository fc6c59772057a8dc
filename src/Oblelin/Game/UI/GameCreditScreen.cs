/*
 * Scrolls a credits list from top to bottom at a set speed. At the end it either pops back to the
 * title menu or pushes a thanks screen. Each show resets the scroll to the top and fills team
 * entries from m_tempData. Update then moves the list, and holding the Skip input multiplies the
 * speed. Three custom states are dispatched for bound UI. PlayEnd and CancelEnd are cleared before
 * each show. CancelEnd is set on a permitted cancel, PlayEnd when the end is reached, and GameEnd
 * only through SetGameEnd.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.Input;
using Oblelin.Game.UI.Credit;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{

    public class GameCreditScreen : UIScreen, IUICustomEventProvider
    {
        [SerializeField]
        private CreditTeamElementUI m_teamElementPrefab;

        [SerializeField]
        private ListView m_teamElementListView;


        [SerializeField]
        private ScrollRect m_scrollrect;

        [SerializeField]
        private RectTransform m_moveContent;

        [SerializeField, Header("move param")]
        private float m_yVelcocity = 100;

        /// <summary>
        /// The multiplier applies only while Skip is held, and Min(1) keeps it from slowing the
        /// scroll.
        /// </summary>
        [SerializeField]
        [Min(1)]
        private float m_speedUpMultiplier;

        [SerializeField]
        private GameCreditData m_tempData;

        [SerializeField]
        private GameObject m_skipButton;

        private bool m_isFastMove = false;
        private bool m_doMove;
        private static readonly Type _additionalEvents = typeof(State);
        /// <summary>
        /// This flag picks the end action: true pops back to TitleMenuUI, and false pushes
        /// ThanksForPlayingUI.
        /// </summary>
        private bool m_backToTitleMenuUI = true;
        private bool m_allowSkip = true;
        public Type AdditionalEvents => _additionalEvents;

        private enum State
        {
            GameEnd = 524288,
            CancelEnd = 1048576,
            PlayEnd = 2097152,
        }

        public void SetGameEnd(bool end = true)
        {
            this.m_dispatcher.Dispatch((UIEventMask)State.GameEnd, end);
        }

        public void SetBackToTitleMenu(bool backToTitleMenuUI)
        {
            m_backToTitleMenuUI = backToTitleMenuUI;
        }

        /// <summary>
        /// 是否允许显示Skip按键
        /// </summary>
        /// <param name="allowSkip"></param>
        public void SetAllowSkip(bool allowSkip)
        {
            m_allowSkip = allowSkip;
            // The flag is stored even when the button field is unassigned, and it still gates
            // OnCancel.
            if (m_skipButton)
            {
                m_skipButton.SetActive(m_allowSkip);
            }
        }

        protected override void OnBeforeShow()
        {
            base.OnBeforeShow();

            this.m_dispatcher.Dispatch((UIEventMask)State.PlayEnd, false);
            this.m_dispatcher.Dispatch((UIEventMask)State.CancelEnd, false);

            // A value of 1 is the top of a vertical ScrollRect. m_doMove stays false until
            // OnShown, so Update does not scroll during the show transition.
            m_scrollrect.verticalNormalizedPosition = 1;
            m_isFastMove = false;
            m_doMove = false;
        }

        protected override void OnShown()
        {
            base.OnShown();
            // The list is filled before m_doMove is set, so movement starts on the filled list.
            FillData();

            m_doMove = true;
        }

        protected override void BeforeHidden()
        {
            base.BeforeHidden();
            m_scrollrect.verticalNormalizedPosition = 1;
        }

        protected override void OnHidden()
        {
            base.OnHidden();
            m_isFastMove = false;
            m_doMove = false;
        }

        protected override void OnCancel()
        {
            // When skipping is not allowed, cancel does nothing and even base.OnCancel is skipped.
            if (m_allowSkip)
            {
                this.m_dispatcher.Dispatch((UIEventMask)State.CancelEnd, true);
                base.OnCancel();
            }
        }

        private void OnEnable()
        {
            // These handlers are added here and removed in OnDisable, so a disabled screen stops
            // reacting to Skip.
            InputManager.UI.Skip.performed += OnSkipPerformed;
            InputManager.UI.Skip.canceled += OnSkipCanceled;
        }

        private void OnDisable()
        {
            InputManager.UI.Skip.performed -= OnSkipPerformed;
            InputManager.UI.Skip.canceled -= OnSkipCanceled;
        }

        private void OnSkipPerformed(InputAction.CallbackContext obj)
        {
            m_isFastMove = true;
        }

        private void OnSkipCanceled(InputAction.CallbackContext obj)
        {
            m_isFastMove = false;
        }

        private void Update()
        {
            if (m_doMove)
            {
                float v = m_isFastMove ? m_yVelcocity * m_speedUpMultiplier : m_yVelcocity;
                // Example: with velocity 100, multiplier 3 held and content height 2000, v is
                // 300/2000 = 0.15 per second, so a full pass takes about 6.7 s instead of 20 s.
                // Unscaled time keeps the scroll moving even when the time scale is 0.
                v /= m_scrollrect.content.rect.height;
                float value = Mathf.Clamp01(m_scrollrect.verticalNormalizedPosition - v * Time.unscaledDeltaTime);
                m_scrollrect.verticalNormalizedPosition = value;
                // Clamp01 lets the position land exactly on 0, so this check fires. m_doMove is
                // cleared first so the end actions run only once.
                if (Mathf.Approximately(value, 0f))
                {
                    m_doMove = false;

                    this.m_dispatcher.Dispatch((UIEventMask)State.PlayEnd, true);

                    if(m_backToTitleMenuUI)
                    {
                        UIManager.Instance.PopBackTo<TitleMenuUI>();
                        // The return skips the push below.
                        return;
                    }
                    // The thanks screen is pushed only if this screen is still the current one.
                    if (UIManager.Instance.CurrentScreen is GameCreditScreen)
                    {
                        UIManager.Instance.Push<ThanksForPlayingUI>(TransitionType.HideInstant);
                    }
                }
            }
        }

        /// <summary>
        /// The list is cleared, then one element per team in m_tempData.TeamList is added and set
        /// up in list order.
        /// </summary>
        private void FillData()
        {
            var items = m_tempData.TeamList;
            m_teamElementListView.Clear();
            int length = items.Count;
            for (int i = 0; i < length; ++i)
            {
                var item = m_teamElementListView.Add<CreditTeamElementUI>(m_teamElementPrefab);
                item.Setup(items[i]);
            }
        }
    }
}
