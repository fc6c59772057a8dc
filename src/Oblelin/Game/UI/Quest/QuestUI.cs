/*
 * Quest screen that lists main and side quests from the QuestManager singleton, shows the selected
 * quest's details, and lets the player change the tracked quest from the list or the detail page.
 * While enabled, it listens to list, detail and back-button callbacks. It rebuilds the list
 * whenever a quest is added or completed.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.Quest;
using UnityEngine;

namespace Oblelin.Game.UI.Quest {
  public class QuestUI : UIScreen {
    [SerializeField] private OblelinButton m_backButton;
    [SerializeField] private QuestDetailsUI m_detailsUI;
    [SerializeField] private QuestListUI m_listUI;

    private void OnEnable() {
      m_listUI.OnQuestTrackClicked += OnQuestDataTrack;
      m_listUI.OnQuestSelected += ShowQuestDetail;
      m_detailsUI.OnTrackButtonClicked += OnDetailPageTrackQuest;
      m_backButton.OnClick.AddListener(OnBackButtonClicked);

      EventBus.AddListener<QuestData>(QuestEvents.QUEST_COMPLETED, OnQuestListChanged);
      EventBus.AddListener<QuestData>(QuestEvents.QUEST_ADDED, OnQuestListChanged);

      RefreshQuestContent();
    }
    private void OnDisable() {
      m_listUI.OnQuestTrackClicked -= OnQuestDataTrack;
      m_listUI.OnQuestSelected -= ShowQuestDetail;
      m_detailsUI.OnTrackButtonClicked -= OnDetailPageTrackQuest;
      m_backButton.OnClick.RemoveListener(OnBackButtonClicked);

      EventBus.RemoveListener<QuestData>(QuestEvents.QUEST_COMPLETED, OnQuestListChanged);
      EventBus.RemoveListener<QuestData>(QuestEvents.QUEST_ADDED, OnQuestListChanged);
    }

    /// <summary>
    /// Quests outside the main and side categories are dropped. The detail page is cleared only
    /// when both lists are empty; otherwise it keeps what it showed.
    /// </summary>
    private void RefreshQuestContent() {
      var questManager = Singleton<QuestManager>.Instance;
      var quests = questManager.Quests;
      var trackingMainQuest = questManager.GetTrackedMainQuest();
      var trackingSideQuest = questManager.GetTrackedSideQuest();

      var mainQuests = new List<QuestData>();
      var sideQuests = new List<QuestData>();
      for(var i = 0; i < quests.Count; i++) {
        if(quests[i].QuestCategory == QuestCategory.MainQuest) {
          mainQuests.Add(quests[i]);
        } else if (quests[i].QuestCategory == QuestCategory.SideQuest) {
          sideQuests.Add(quests[i]);
        }
      }

      m_listUI.Setup(mainQuests, sideQuests, trackingMainQuest, trackingSideQuest);

      // clear detail if nothing for display
      if(mainQuests.Count == 0 && sideQuests.Count == 0) {
        m_detailsUI.SetEmpty();
      }
    }

    private void OnBackButtonClicked() {
      // Back only cancels when this screen is the current one, so a click while another screen is
      // current does nothing.
      if(MonoSingleton<UIManager>.Instance.CurrentScreen == this) {
        OnCancel();
      }
    }

    private void OnQuestDataTrack(QuestData quest) {
      if(quest == null) {
        m_detailsUI.SetEmpty();
        return;
      }

      // Details are shown before tracking, so they stay even if tracking fails. While completed
      // quests are listed, the manager is not asked, and the list just marks the quest.
      ShowQuestDetail(quest);
      if(!m_listUI.ShowCompletedQuest && !Singleton<QuestManager>.Instance.TrySetTrackedQuest(quest)) {
        Debug.LogError($"wanna track quest {quest.QuestConfig.QuestNameLoc} but fail");
        return;
      }

      m_listUI.SetTrackedQuest(quest);
    }

    private void OnDetailPageTrackQuest(QuestData quest) {
      if(quest != null)
      {
        if(!m_listUI.ShowCompletedQuest && !Singleton<QuestManager>.Instance.TrySetTrackedQuest(quest)) {
          Debug.LogError($"wanna track quest {quest.QuestConfig.QuestNameLoc} but fail");
          return;
        }

        m_listUI.SetTrackedQuest(quest);
        // The details are redrawn as tracked after the list is updated.
        m_detailsUI.SetQuest(quest, true);
      }
    }

    private void ShowQuestDetail(QuestData quest) {
      if(quest == null) {
        m_detailsUI.SetEmpty();
        return;
      }

      if(quest.QuestCategory == QuestCategory.MainQuest) {
        // A quest counts as tracked only when it is the tracked quest of its own category. Quests
        // of other categories leave the detail page unchanged.
        var isTracingQuest = quest == Singleton<QuestManager>.Instance.GetTrackedMainQuest();
        m_detailsUI.SetQuest(quest, isTracingQuest);
      } else if (quest.QuestCategory == QuestCategory.SideQuest) {
        var isTracingQuest = quest == Singleton<QuestManager>.Instance.GetTrackedSideQuest();
        m_detailsUI.SetQuest(quest, isTracingQuest);
      }
    }

    private void OnQuestListChanged(QuestData changedQuestData) {
      // The changed quest is ignored, and the whole list is rebuilt.
      RefreshQuestContent();
    }
  }
}
