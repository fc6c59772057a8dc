/*
 * Pages through a list of finished missions, one result per page, with a page counter and dots.
 * Refresh always restarts at the first page and hides the widget when the list is empty. Each Next
 * click collects the current mission through CollectMission before advancing. After the last page
 * it hides and broadcasts ON_EXPEDITION_MISSION_FINISHED.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using UnityEngine.UI;
using Oblelin.Engine.Events;
using Game.Character.Scripts.Mastery;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.CrewExpedition;

namespace Oblelin.Game.UI.CrewExpedition
{
    public class CrewExpeditionFinishPageUI : ViewWidget<IReadOnlyList<CrewExpeditionMissionDataPack>>, IUICustomEventProvider
    {
        private static readonly Type _additionalEvents = typeof(State);

        /// <summary>
        /// Exposed through AdditionalEvents so the linked dispatcher can route this extra flag bit.
        /// </summary>
        enum State
        {
            IsLastPage = 1 << 19
        }
        
        public Type AdditionalEvents => _additionalEvents;
        
        [SerializeField] UIEventDispatcher m_dispatcher;
        public UIEventDispatcher LinkedDispatcher => m_dispatcher;
        
        [SerializeField] CrewExpeditionMissionResultViewUI m_missionResultUI;
        [SerializeField] OblelinButton m_nextButton;
        [SerializeField] TextTarget m_currentPageText;
        [SerializeField] TextTarget m_pageCountText;
        [SerializeField] OblelinSelectionGroup m_dotSelectionGroup;
        
        SelectionList<CrewExpeditionMissionDataPack> m_dotSelectionList;
        int m_currentIndex = 0;
        
        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            m_currentIndex = 0;
            var dataSource = Data;
            if (dataSource.Count < 1)
            {
                this.HideInstant();
                return;
            }
            m_missionResultUI.Setup(dataSource[m_currentIndex]);
            m_currentPageText.Set(m_currentIndex + 1);
            m_pageCountText.Set(dataSource.Count);
            // The flag is true only on the final page: with 3 missions, index 2 gives 3 == 3.
            m_dispatcher.Dispatch((UIEventMask)State.IsLastPage, m_currentIndex + 1 == dataSource.Count);

            m_dotSelectionList = new SelectionList<CrewExpeditionMissionDataPack>(dataSource);
            m_dotSelectionGroup.Setup(m_dotSelectionList);
            m_dotSelectionGroup.SetSetupOverride(PageDotSetOverride);
            m_dotSelectionList.SelectFirst();
        }

        void PageDotSetOverride(OblelinSelectionButton button, int index)
        {
        }

        void OnNextClicked()
        {
            var dataSource = Data;
            CrewExpeditionMissionHelper.CollectMission(dataSource[m_currentIndex]);
            // Collecting happens before the bounds check, so clicking through the last page still
            // collects the final mission. With 2 missions, the second click collects index 1,
            // moves to 2, then hides.
            if ((++m_currentIndex) >= dataSource.Count)
            {
                this.Hide();
                EventBus.Dispatch(CrewExpeditionEvents.ON_EXPEDITION_MISSION_FINISHED);
                return;
            }
            // The dot selection is cleared before selecting the new index, so only one dot stays
            // selected.
            m_dotSelectionList.Deselect();
            m_dotSelectionList.Select(m_currentIndex);
            m_missionResultUI.Setup(dataSource[m_currentIndex]);
            m_currentPageText.Set(m_currentIndex + 1);
            m_pageCountText.Set(dataSource.Count);
            m_dispatcher.Dispatch((UIEventMask)State.IsLastPage, m_currentIndex + 1 == dataSource.Count);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_nextButton.OnClick.AddListener(OnNextClicked);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            m_nextButton.OnClick.RemoveListener(OnNextClicked);
        }
    }
}
