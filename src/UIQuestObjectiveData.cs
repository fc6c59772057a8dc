/*
 * Turns one UI quest objective type into one EventBus listener. When the matching UI event fires,
 * the objective is completed. The constructor registers the listener for the configured type. It
 * is removed either when the objective completes or, if it has not completed, when
 * DestroyQuestObjectiveData is called. RegisterEvents and UnregisterEvents must name the same
 * event and handler for each type, or a listener is left behind. RetroactiveCompletionCheck
 * completes the objective from the present UI or game state rather than from an event.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game;
using Oblelin.Game.UI;
using Oblelin.Game.UI.Promotion;
using Oblelin.Game.UI.WorldMap;

/// <summary>
/// UIQuestObjectiveData handles quest objectives that are triggered by events related to UIManager and other UI elements.
/// It is basically a listener that listens to UI events and completes the quest objective when the event is triggered.
/// </summary>
public class UIQuestObjectiveData : QuestObjectiveData
{
    private UIQuestObjectiveConfig m_uiQuestObjectiveConfig;

    public UIQuestObjectiveData(QuestObjectiveConfig questObjectiveConfig)
    {
        // The config is stored in both the base class field and the typed field. Passing anything
        // other than a UIQuestObjectiveConfig throws at this cast.
        m_questObjectiveConfig = m_uiQuestObjectiveConfig = (UIQuestObjectiveConfig)questObjectiveConfig;

        RegisterEvents();
    }

    public override void DestroyQuestObjectiveData()
    {
        // if we are destroying automatically/manually, we should unregister events
        if (QuestObjectiveStatus != QuestObjectiveStatus.Completed)
        {
            UnregisterEvents();
        }
    }

    protected override void OnQuestObjectiveCompleted()
    {
        base.OnQuestObjectiveCompleted();

        UnregisterEvents();
    }

    private void RegisterEvents()
    {
        // Only the types listed here register a listener. Any other type registers nothing, so no
        // event can complete it.
        switch (m_uiQuestObjectiveConfig.UIQuestObjectiveType)
        {
            case UIQuestObjectiveType.OpenInventory:
                EventBus.AddListener(UIEvents.OPEN_INVENTORY, OnOpenInventory);
                break;
            case UIQuestObjectiveType.CloseInventory:
                EventBus.AddListener(UIEvents.CLOSE_INVENTORY, OnCloseInventory);
                break;
            case UIQuestObjectiveType.OpenCharacterScreen:
                EventBus.AddListener(UIEvents.OPEN_CHARACTER_SCREEN, OnOpenCharacterScreen);
                break;
            case UIQuestObjectiveType.OpenWorldMap:
                EventBus.AddListener(UIEvents.OPEN_WORLDMAP, OnOpenWorldMap);
                break;
            case UIQuestObjectiveType.OpenBuildMode:
                EventBus.AddListener(UIEvents.OPEN_BUILDMODE, OnOpenBuildMode);
                break;
            case UIQuestObjectiveType.OpenPEAOverview:
                EventBus.AddListener(UIEvents.OPEN_OVERVIEW_SCREEN, OnOpenOverview);
                break;
            case UIQuestObjectiveType.OpenRecycler:
                // The recycler, processing plant and research cases register
                // CompleteQuestObjective directly. Their removals below pass the same method
                // group, which produces an equal delegate.
                EventBus.AddListener(UIEvents.OPEN_RECYCLER, CompleteQuestObjective);
                break;
            case UIQuestObjectiveType.OpenProcessplant:
                EventBus.AddListener(UIEvents.OPEN_PROCESSINGPLANT, CompleteQuestObjective);
                break;
            case UIQuestObjectiveType.OpenResearch:
                EventBus.AddListener(UIEvents.OPEN_RESEARCH, CompleteQuestObjective);
                break;
            case UIQuestObjectiveType.OpenPromotionScreen:
                EventBus.AddListener(UIEvents.OPEN_PROMOTION_SCREEN, OnOpenPromotionScreen);
                break;
            case UIQuestObjectiveType.OpenSkillTree:
                EventBus.AddListener(UIEvents.OPEN_SKILL_TREE_SCREEN, OnSkillTreeScreen);
                break;
            case UIQuestObjectiveType.OpenLoadoutScreen:
                EventBus.AddListener(UIEvents.OPEN_LOADOUT_SCREEN, OnOpenLoadoutScreen);
                break;
        }
    }

    private void UnregisterEvents()
    {
        // Each case here mirrors the RegisterEvents case for the same type.
        switch (m_uiQuestObjectiveConfig.UIQuestObjectiveType)
        {
            case UIQuestObjectiveType.OpenInventory:
                EventBus.RemoveListener(UIEvents.OPEN_INVENTORY, OnOpenInventory);
                break;
            case UIQuestObjectiveType.CloseInventory:
                EventBus.RemoveListener(UIEvents.CLOSE_INVENTORY, OnCloseInventory);
                break;
            case UIQuestObjectiveType.OpenCharacterScreen:
                EventBus.RemoveListener(UIEvents.OPEN_CHARACTER_SCREEN, OnOpenCharacterScreen);
                break;
            case UIQuestObjectiveType.OpenWorldMap:
                EventBus.RemoveListener(UIEvents.OPEN_WORLDMAP, OnOpenWorldMap);
                break;
            case UIQuestObjectiveType.OpenBuildMode:
                EventBus.RemoveListener(UIEvents.OPEN_BUILDMODE, OnOpenBuildMode);
                break;
            case UIQuestObjectiveType.OpenPEAOverview:
                EventBus.RemoveListener(UIEvents.OPEN_OVERVIEW_SCREEN, OnOpenOverview);
                break;
            case UIQuestObjectiveType.OpenRecycler:
                EventBus.RemoveListener(UIEvents.OPEN_RECYCLER, CompleteQuestObjective);
                break;
            case UIQuestObjectiveType.OpenProcessplant:
                EventBus.RemoveListener(UIEvents.OPEN_PROCESSINGPLANT, CompleteQuestObjective);
                break;
            case UIQuestObjectiveType.OpenResearch:
                EventBus.RemoveListener(UIEvents.OPEN_RESEARCH, CompleteQuestObjective);
                break;
            case UIQuestObjectiveType.OpenPromotionScreen:
                EventBus.RemoveListener(UIEvents.OPEN_PROMOTION_SCREEN, OnOpenPromotionScreen);
                break;
            case UIQuestObjectiveType.OpenSkillTree:
                EventBus.RemoveListener(UIEvents.OPEN_SKILL_TREE_SCREEN, OnSkillTreeScreen);
                break;
            case UIQuestObjectiveType.OpenLoadoutScreen:
                EventBus.RemoveListener(UIEvents.OPEN_LOADOUT_SCREEN, OnOpenLoadoutScreen);
                break;
        }
    }

    /// <summary>
    /// Each of these handlers only completes the objective and ignores which screen raised the
    /// event.
    /// </summary>
    private void OnOpenInventory()
    {
        CompleteQuestObjective();
    }

    private void OnCloseInventory()
    {
        CompleteQuestObjective();
    }

    private void OnOpenCharacterScreen()
    {
        CompleteQuestObjective();
    }

    private void OnOpenWorldMap()
    {
        CompleteQuestObjective();
    }

    private void OnOpenBuildMode()
    {
        CompleteQuestObjective();
    }

    private void OnOpenOverview()
    {
        CompleteQuestObjective();
    }

    private void OnOpenPromotionScreen()
    {
        CompleteQuestObjective();
    }

    private void OnSkillTreeScreen()
    {
        CompleteQuestObjective();
    }
    
    private void OnOpenLoadoutScreen()
    {
        CompleteQuestObjective();
    }

    protected override void RetroactiveCompletionCheck()
    {
        // Each case checks the state that its event would signal. OpenSkillTree and
        // OpenLoadoutScreen have no case, so they can only be completed by their events.
        switch (m_uiQuestObjectiveConfig.UIQuestObjectiveType)
        {
            case UIQuestObjectiveType.OpenInventory:
                if (ModalWindowContainer.CurrentScreenHasWindow<InventoryWindowUI>())
                {
                    CompleteQuestObjective();
                }
                break;
            case UIQuestObjectiveType.CloseInventory:
                // This is the reverse of the inventory check: the objective completes when the
                // current screen has no inventory window.
                if (!ModalWindowContainer.CurrentScreenHasWindow<InventoryWindowUI>())
                {
                    CompleteQuestObjective();
                }
                break;
            case UIQuestObjectiveType.OpenCharacterScreen:
                if (MonoSingleton<UIManager>.Instance.CurrentScreen is OverviewMainUI)
                {
                    CompleteQuestObjective();
                }
                break;
            case UIQuestObjectiveType.OpenWorldMap:
                if (MonoSingleton<UIManager>.Instance.CurrentScreen is WorldMapUI)
                {
                    CompleteQuestObjective();
                }
                break;
            case UIQuestObjectiveType.OpenBuildMode:
                // Build mode is detected from the game state being BasePlanning, not from the
                // current UI screen.
                if (MonoSingleton<GameStateManager>.Instance.CurrentGameState == GameState.BasePlanning)
                {
                    CompleteQuestObjective();
                }
                break;
            case UIQuestObjectiveType.OpenPEAOverview:
                if (MonoSingleton<UIManager>.Instance.CurrentScreen is OverviewEntranceUI)
                {
                    CompleteQuestObjective();
                }
                break;
            case UIQuestObjectiveType.OpenPromotionScreen:
                if (MonoSingleton<UIManager>.Instance.CurrentScreen is PromotionScreenUI)
                {
                    CompleteQuestObjective();
                }
                break;
            // The recycler, research and processing plant cases check nothing, so they complete
            // only through their events.
            case UIQuestObjectiveType.OpenRecycler:
                break;
            case UIQuestObjectiveType.OpenResearch:
                break;
            case UIQuestObjectiveType.OpenProcessplant:
                break;
        }
    }
}
