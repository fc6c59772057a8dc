/*
 * Lists main and side quests in two list views under a current tab and a completed tab, and
 * reports which quest is selected or should be tracked. Setup stores the quest lists and tracked
 * quests and selects the first tab. Each tab selection rebuilds both views through FillQuestList,
 * which skips tutorial quests and quests whose completion does not match the tab. Tracked quests
 * are kept both as data and as row references, so SetTrackedQuest can move the tracked mark
 * between rows and a rebuild can mark them again. Row track clicks go out as OnQuestTrackClicked,
 * and toggle-group changes and rebuilds go out as OnQuestSelected.
 */
using Oblelin.Engine;
using Oblelin.Engine.Tooling;
using Oblelin.Engine.UI;
using Oblelin.Game.Quest;
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.UI.Quest
{
    //================================================
    //主线任务和支线任务列表界面
    //================================================
    public class QuestListUI : MonoBehaviour
    {
        //==============================================
        // enum definition
        //==============================================
        enum Tab
        {
            /// <summary>
            /// CurrentQuest is 0 and CompletedQuest is 1, the indices the tab setup override uses
            /// into m_tabLabels.
            /// </summary>
            CurrentQuest,
            CompletedQuest,
        }

        //==============================================
        // Event definition
        //==============================================
        public event Action<QuestData> OnQuestTrackClicked; //追踪任务
        public event Action<QuestData> OnQuestSelected;     //选中任务

        //==============================================
        // Component definition
        //==============================================
        [SerializeField] private OblelinSelectionGroup m_tabSelectionGroup;              //用于控制QuestListUI的开关，对QuestListUI进行本地化处理
        [EnumArray(typeof(Tab))][SerializeField] private LocalizedString[] m_tabLabels; //tab标题的本地化处理
        
        //- 任务列表组件
        [Header("quest list")]
        [SerializeField] private OblelinToggleGroup  m_questListToggleGroup; //主线任务和支线任务列表的ToggleGroup
        [SerializeField] private ListView           m_mainQuestItemListView; //主线任务列表组件
        [SerializeField] private QuestListItemUI    m_mainQuestListItemPrefab; //主线任务列表元素预制件
        [SerializeField] private ListView           m_sideQuestItemListView; //支线任务列表组件
        [SerializeField] private QuestListItemUI    m_sideQuestListItemPrefab; //支线任务列表元素预制件

        //==============================================
        // Shared definition
        //==============================================
        public bool ShowCompletedQuest => m_tabSelection.Selected == Tab.CompletedQuest;

        //==============================================
        // Private definition
        //==============================================
        //- 主支线任务数据
        private IReadOnlyList<QuestData> m_mainQuestList = new List<QuestData>(0);
        /// <summary>
        /// Both lists start empty, so their Count can be read before Setup.
        /// </summary>
        private IReadOnlyList<QuestData> m_sideQuestList = new List<QuestData>(0);

        //- Tab定义
        private SelectionList<Tab> m_tabSelection = new SelectionList<Tab>(EnumTraits<Tab>.Values);

        //- 跟踪的任务元素缓存
        private QuestListItemUI m_trackedMainQuestElement;
        /// <summary>
        /// Row references for the tracked quests, reset in FillQuestList and moved by
        /// SetTrackedQuest.
        /// </summary>
        private QuestListItemUI m_trackedSideQuestElement;
        /// <summary>
        /// The last row selected by tracking, by the first-row default or by a toggle change.
        /// </summary>
        private QuestListItemUI m_selectedQuestElement;

        //- 跟踪的任务缓存
        private QuestData m_trackedMainQuest;
        /// <summary>
        /// Kept as data so each rebuild can find the rows again, even when the tracked quest is not
        /// on the current tab.
        /// </summary>
        private QuestData m_trackedSideQuest;

        //==============================================
        // Shared Method
        //==============================================
        public void Setup(IReadOnlyList<QuestData> mainQuestList, IReadOnlyList<QuestData> sideQuestList, QuestData trackedMainQuest, QuestData trackedSideQuest)
        {
            // Unhooks old rows and forgets the earlier tracked quests before the new ones are
            // stored.
            Clear();

            m_mainQuestList = mainQuestList;
            m_sideQuestList = sideQuestList;

            m_trackedMainQuest = trackedMainQuest;
            m_trackedSideQuest = trackedSideQuest;
            m_tabSelection.SetOnSelect(OnSelectTab);

            // Each tab button gets the label at its tab's index in m_tabLabels.
            m_tabSelection.SetSetupOverride((component, tab) =>
            {
                component.ISetup(m_tabLabels[(int)tab]);
            });

            // Always starts on the current-quest tab; OnSelectTab, registered above, is what
            // rebuilds the lists.
            m_tabSelection.Select(Tab.CurrentQuest, instant: true);

            m_tabSelectionGroup.Setup(m_tabSelection);
        }

        /// <summary>
        /// 外界控制当前追踪的任务
        /// </summary>
        public void SetTrackedQuest(QuestData trackedQuest)
        {
            QuestListItemUI questListItemUI = null;
            // trackedQuest must not be null. Only MainQuest and SideQuest are handled; any other
            // category changes nothing.
            switch (trackedQuest.QuestCategory)
            {
                case QuestCategory.MainQuest:
                    // Returns if the tracked row already shows this quest. Otherwise the quest is
                    // stored even when no row shows it, such as a quest on the other tab, so the
                    // next FillQuestList marks it.
                    if (m_trackedMainQuestElement != null && m_trackedMainQuestElement.CurrentQuestData == trackedQuest)
                        return;
                    m_trackedMainQuest = trackedQuest;
                    questListItemUI = m_mainQuestItemListView.Get<QuestListItemUI>(
                        tempQuestItem => { return tempQuestItem.CurrentQuestData == m_trackedMainQuest; }
                    );
                    // The old row is unmarked before the new one is marked, so only one main row
                    // carries the tracked state.
                    if (questListItemUI != null)
                    {
                        if (m_trackedMainQuestElement != null)
                            m_trackedMainQuestElement.SetTracked(false);
                        questListItemUI.SetTracked(true);
                        m_trackedMainQuestElement = questListItemUI;
                    }
                    break;

                // Same steps as the main-quest case, on the side list.
                case QuestCategory.SideQuest:
                    if (m_trackedSideQuestElement != null && m_trackedSideQuestElement.CurrentQuestData == trackedQuest)
                        return;
                    m_trackedSideQuest = trackedQuest;
                    questListItemUI = m_sideQuestItemListView.Get<QuestListItemUI>(
                        tempQuestItem => { return tempQuestItem.CurrentQuestData == m_trackedSideQuest; }
                    );
                    if (questListItemUI != null)
                    {
                        if (m_trackedSideQuestElement != null)
                            m_trackedSideQuestElement.SetTracked(false);

                        questListItemUI.SetTracked(true);
                        m_trackedSideQuestElement = questListItemUI;
                    }
                    break;
            }
        }

        /// <summary>
        /// Empties both views and forgets the tracked quests; the quest lists themselves are kept.
        /// </summary>
        public void Clear()
        {
            ClearQuestListElement();
            m_trackedMainQuest = null;
            m_trackedSideQuest = null;
        }

        //==============================================
        // Private Method
        //==============================================

        /// <summary>
        /// 根据当前选中的tab，填入列表数据
        /// </summary>
        private void FillQuestList()
        {
            // Runs on every tab selection; rows from the previous tab are unhooked and removed
            // first.
            ClearQuestListElement();

            if (m_mainQuestList.Count == 0 && m_sideQuestList.Count == 0)
                return;

            m_trackedMainQuestElement = null;
            m_trackedSideQuestElement = null;
            m_selectedQuestElement = null;

            QuestListItemUI element = null;
            //填入列表数据
            for (int i = 0; i < m_mainQuestList.Count; i++)
            {
                // On the current tab ShowCompletedQuest is false, so a completed quest gives false
                // != true and is skipped. On the completed tab, an uncompleted quest is skipped
                // the same way.
                if ((m_mainQuestList[i].QuestCategory == QuestCategory.Tutorial)
                    || (ShowCompletedQuest != m_mainQuestList[i].IsCompleted()))
                    continue;
                    
                element = m_mainQuestItemListView.Add<QuestListItemUI>(m_mainQuestListItemPrefab, false);
                element.Setup(m_mainQuestList[i]);
                // Every row starts unmarked; the tracked rows are marked only after both lists are
                // built.
                element.SetTracked(false);

                //注册任务追踪监听
                element.OnTrackClicked += NotifyQuestUITrackClicked;
                // Matched by reference against the remembered tracked quest.
                if(m_trackedMainQuest == m_mainQuestList[i])
                {
                    m_trackedMainQuestElement = element;
                }
            }

            for (int i = 0; i < m_sideQuestList.Count; i++)
            {
                if ((m_sideQuestList[i].QuestCategory == QuestCategory.Tutorial)
                    || (ShowCompletedQuest != m_sideQuestList[i].IsCompleted()))
                    continue;

                element = m_sideQuestItemListView.Add<QuestListItemUI>(m_sideQuestListItemPrefab, false);
                element.Setup(m_sideQuestList[i]);
                element.SetTracked(false);

                //注册任务追踪监听
                element.OnTrackClicked += NotifyQuestUITrackClicked;
                if(m_trackedSideQuest == m_sideQuestList[i])
                {
                    m_trackedSideQuestElement = element;
                }
            }

            // 刷新ToggleGroup，没有的这个语句，会有一定概率出现被选中的Toggle不匹配的Bug
            // select a main quest, tab to side quest tab, select another main quest or side quest, then click yes
            m_questListToggleGroup.enabled = false; 
            m_questListToggleGroup.enabled = true;

            //根据当前的追踪信息，设置当前选中元素
            if (m_trackedMainQuestElement != null)
            {
                // If a main and a side quest are both tracked and visible, both rows are marked
                // and OnQuestSelected fires twice. The side quest is raised last and ends as
                // m_selectedQuestElement.
                m_selectedQuestElement = m_trackedMainQuestElement;
                m_trackedMainQuestElement.SetTracked(true);

                //通知当前列表项被选中
                OnQuestSelected?.Invoke(m_trackedMainQuestElement.CurrentQuestData);
            }
            if(m_trackedSideQuestElement != null)
            {
                m_selectedQuestElement = m_trackedSideQuestElement;
                m_trackedSideQuestElement.SetTracked(true);

                OnQuestSelected?.Invoke(m_trackedSideQuestElement.CurrentQuestData);
            }

            //如果当前没有正在追踪的任务，则使用列表顺序排在第一的元素作为选中元素
            if(m_trackedMainQuestElement == null && m_trackedSideQuestElement == null)
            {
                // With nothing tracked, the first main row is selected, or else the first side
                // row. If both views are empty, OnQuestSelected still fires with null.
                if(m_mainQuestItemListView.Count > 0)
                {
                    m_selectedQuestElement = m_mainQuestItemListView[0] as QuestListItemUI;
                }
                else if(m_sideQuestItemListView.Count > 0)
                {
                    m_selectedQuestElement = m_sideQuestItemListView[0] as QuestListItemUI;
                }

                if(m_selectedQuestElement != null)
                {
                    m_selectedQuestElement.SetSelected(true);
                }
                OnQuestSelected?.Invoke(m_selectedQuestElement != null ? m_selectedQuestElement.CurrentQuestData : null);
            }
        }

        //清理列表元素
        private void ClearQuestListElement()
        {
            // Unsubscribes before Clear, so removed rows no longer forward track clicks here, and
            // resets their tracked state.
            for (int i = 0; i < m_mainQuestItemListView.Count; i++)
            {
                if (m_mainQuestItemListView[i] is QuestListItemUI listUI)
                {
                    listUI.OnTrackClicked -= NotifyQuestUITrackClicked;
                    listUI.SetTracked(false);
                }
            }
            for (int i = 0; i < m_sideQuestItemListView.Count; i++)
            {
                if (m_sideQuestItemListView[i] is QuestListItemUI listUI)
                {
                    listUI.OnTrackClicked -= NotifyQuestUITrackClicked;
                    listUI.SetTracked(false);
                }
            }

            //移除主线支线任务列表UI元素
            m_mainQuestItemListView.Clear();
            m_sideQuestItemListView.Clear();
        }

        private void NotifyOnQuestUIClicked(QuestListItemUI questListItemUI)
        {
            if (questListItemUI.CurrentQuestData != null)
                OnQuestSelected?.Invoke(questListItemUI.CurrentQuestData);
        }

        private void NotifyQuestUITrackClicked(QuestListItemUI questListItemUI)
        {
            // Rows without a quest are ignored.
            if (questListItemUI.CurrentQuestData != null)
                OnQuestTrackClicked?.Invoke(questListItemUI.CurrentQuestData);
        }

        private void OnSelectTab(Tab tab, bool instant)
        {
            // Both arguments are unused; the new tab is read back through ShowCompletedQuest.
            FillQuestList();
        }

        private void OnSelectedQuestToggleChanged(OblelinToggle questElementToggle)
        {
            // A null toggle means nothing is selected and is passed on as a null quest.
            if(questElementToggle == null)
            {
                OnQuestSelected.Invoke(null);
                return;
            }

            //通知外界任务已经被选择
            if (questElementToggle.TryGetComponent<QuestListItemUI>(out var questItem))
            {
                // Only toggles that carry a QuestListItemUI change the selection.
                m_selectedQuestElement = questItem;
                OnQuestSelected.Invoke(m_selectedQuestElement.CurrentQuestData);
            }
        }

        private void OnEnable()
        {           
            m_questListToggleGroup.OnSelectedToggleChanged += OnSelectedQuestToggleChanged;
        }

        private void OnDisable()
        {          
            m_questListToggleGroup.OnSelectedToggleChanged -= OnSelectedQuestToggleChanged;
        }
    }
}
