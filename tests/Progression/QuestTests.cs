/*
 * Tests the quest flow both end to end and in isolation. One test plays a new game through its
 * first quest, the tutorial screen, reaching the base camp and the overview menu. The other tests
 * build throwaway quest configs in a ProgressionScope and drive a fresh QuestManager by
 * dispatching the UI or ship events that the objectives listen for. The Quest helper gives each
 * config one UI objective and an optional next quest, and it uses TutorialQuestConfig for the
 * Tutorial category. Results are read from the manager's active, completed and tracked quests,
 * from recorded quest events and from the log.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Tutorials;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.Handbook;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Quest;
using Oblelin.Game.UI;
using Oblelin.Game.UI.Promotion;
using Oblelin.Game.UI.Quest;
using Oblelin.Tests.Framework;
using Oblelin.Tests.SaveLoad;
using TMPro;
using Unity.Entities;
using UnityEngine;
using Xunit;

namespace Oblelin.Tests.Progression
{
    public class QuestTests
    {
        /// <summary>
        /// Fetches a config from the object database by its low id part; the high part is fixed,
        /// and the first test uses this for the two main quests and the tutorial entry it expects.
        /// </summary>
        private static T Shipped<T>(long low) where T : DatabaseObject => ObjectDatabase.Instance.GetObject<T>(new ConfigId { m_high = 33, m_low = low });

        /// <summary>
        /// The story's first step: the start zone's load gives the first quest, tracked on the HUD,
        /// and shows the tutorial's pages with the game's time stopped (its previous and next buttons turn them, its
        /// don't-show-again toggle turns the pop-outs off), unlocked in the handbook; reaching the base camp completes the
        /// quest and tracks the next, listed in the overview's quest tab, which the promotion tab's
        /// opening completes.
        /// </summary>
        [Fact]
        public void ANewGameGetsTheFirstQuestAndTutorialAndTheBaseCampGivesTheNext()
        {
            // The game is made with newGame false, so the test starts the new game itself below
            // and can wait for the tutorial screen that the start zone's load brings up.
            using var game = new PlayedGame(newGame: false);
            UIManager ui = UIManager.Instance;
            // reach is the quest a new game must track first, and open is the quest it must track
            // after the base camp. Both come from the database, so Assert.Same compares them by
            // reference with the manager's configs.
            QuestConfig reach = Shipped<QuestConfig>(5), open = Shipped<QuestConfig>(7);

            PlayedGame.NewGame();
            // RunUntil pumps frames until the tutorial screen is current and the UI manager is no
            // longer busy, so the checks below never see a screen that is still changing.
            FrameworkScope.RunUntil(() => ui.CurrentScreen is TutorialScreenUI && !ui.IsBusy);
            Assert.Same(reach, QuestManager.Instance.GetTrackedMainQuest().QuestConfig);
            Assert.True(HandbookManager.Instance.HasUnlockedHandbookEntry(Shipped<TutorialConfig>(4).Id));
            var tutorial = (TutorialScreenUI)ui.CurrentScreen;
            // The page counter starts with the current page number, so the sequence "1/", "2/",
            // "1/" shows that Next and Previous turn pages in both directions.
            Assert.StartsWith("1/", ((TMP_Text)TestGame.Get(tutorial, "m_pageCount")).text);
            // A time scale of 0 shows the tutorial holds the game's time; it must be back at 1
            // once the main HUD is current again.
            Assert.Equal(0f, UnityEngine.Time.timeScale);
            TestGame.Click(tutorial, "NextButton");
            Assert.StartsWith("2/", ((TMP_Text)TestGame.Get(tutorial, "m_pageCount")).text);
            TestGame.Click(tutorial, "PreviousButton");
            Assert.StartsWith("1/", ((TMP_Text)TestGame.Get(tutorial, "m_pageCount")).text);
            TestGame.Click(tutorial, "NextButton");
            // The don't-show-again toggle is submitted directly on its component, and afterwards
            // GameData's ShowPopOutTutorial must be false.
            tutorial.transform.Find("DontShowAgainToggle").GetComponent<OblelinToggle>().OnSubmit(null);
            Assert.False(GameData.Instance.ShowPopOutTutorial);
            // A Next from the second page ends the tutorial here, so the test waits for the main
            // HUD instead of checking another page count.
            TestGame.Click(tutorial, "NextButton");
            FrameworkScope.RunUntil(() => ui.CurrentScreen is MainHUD && !ui.IsBusy);
            Assert.Equal(1f, UnityEngine.Time.timeScale);
            // Tracker returns texts in hierarchy order: the quest title first, then its objective
            // text.
            Assert.Equal(new[] { "Reach the base camp", "Go to the base camp" }, Tracker(ui).Take(2));

            // Reaching the base camp must complete reach, and the manager must move on to tracking
            // open without the test adding it.
            PlayedGame.WalkToTheBaseCamp();
            Assert.True(QuestManager.Instance.HasCompletedQuest(reach));
            Assert.Same(open, QuestManager.Instance.GetTrackedMainQuest().QuestConfig);
            MainHUD hud = ui.GetComponentInChildren<MainHUD>();
            // The HUD tracker shows the new quest's title only after some frames, so the test
            // waits for it before it presses the overview button.
            FrameworkScope.RunUntil(() => Tracker(ui).FirstOrDefault() == "Aim for promotion");
            ((OblelinButton)TestGame.Get(hud.GetComponentInChildren<MenuButtonGroup>(), "m_overviewButton")).OnClick.Invoke();
            FrameworkScope.RunUntil(() => ui.CurrentScreen is OverviewEntranceUI && !ui.IsBusy);
            var menu = ui.GetComponentInChildren<OverviewMenuUI>();
            TestGame.Click(menu, "QuestButton");
            FrameworkScope.RunUntil(() => ui.CurrentScreen is QuestUI && !ui.IsBusy);
            // The quest tab lists exactly one quest item, and its tab group holds the Current and
            // Completed labels.
            Assert.Single(ui.CurrentScreen.GetComponentsInChildren<QuestListItemUI>());
            Assert.Equal(new[] { "Current", "Completed" }, Hud.Texts(ui.CurrentScreen, "ListUI/TabSelectionGroup/ListView"));
            // Opening the promotion tab is open's objective, which is why open must be completed
            // once the promotion screen is current.
            TestGame.Click(menu, "PromotionButton");
            FrameworkScope.RunUntil(() => ui.CurrentScreen is PromotionScreenUI && !ui.IsBusy);

            Assert.True(QuestManager.Instance.HasCompletedQuest(open));
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The HUD tracker's main quest: its title, then its objectives' texts and progress.
        /// </summary>
        private static string[] Tracker(UIManager ui)
        {
            // Passing true includes inactive objects, so the tracker and its texts are found even
            // while a HUD part is hidden.
            var tracker = ui.GetComponentInChildren<MainHUD>(true).GetComponentInChildren<QuestTrackerElementUI>(true);
            return tracker.GetComponentsInChildren<TMP_Text>(true).Select(text => text.text).ToArray();
        }

        [Fact]
        public void ATutorialChainGoesOnToItsNextQuestAndUnlocksItsTutorial()
        {
            using var scope = new ProgressionScope();
            QuestManager quests = Quests(scope);
            // Pop-out tutorials are switched off for this test, so the effect observed is only the
            // handbook entry unlock.
            scope.Fresh<GameData>().ShowPopOutTutorial = false;
            HandbookManager handbook = scope.Fresh<HandbookManager>();
            var tutorial = scope.Config<TutorialConfig>("Tutorial");
            QuestConfig next = Quest(scope, "Next", QuestCategory.Tutorial, UIQuestObjectiveType.OpenRecycler);
            // first is built after next because its next-quest field must point to an existing
            // config.
            QuestConfig first = Quest(scope, "First", QuestCategory.Tutorial, UIQuestObjectiveType.OpenResearch, next);
            TestGame.Set(first, "m_tutorialConfig", tutorial);

            // The chain enters through an AddTutorialQuestActionConfig run directly, not through
            // TryAddQuest.
            scope.Config<AddTutorialQuestActionConfig>("Add", "m_tutorialQuestConfig", first).ExecuteAction();
            // Opening research meets first's only objective, which completes first and starts
            // next.
            EventBus.Dispatch(UIEvents.OPEN_RESEARCH);

            Assert.True(quests.HasCompletedQuest(first));
            Assert.True(quests.HasActiveQuest(next));
            // Neither quest in the tutorial chain is tracked as the main quest.
            Assert.False(quests.IsTrackingMainQuest());
            Assert.True(handbook.HasUnlockedHandbookEntry(tutorial.Id));
        }

        [Fact]
        public void AnUntrackedSideQuestGoesOnToItsNextQuestUntracked()
        {
            using var scope = new ProgressionScope();
            QuestManager quests = Quests(scope);
            QuestConfig tracked = Quest(scope, "Tracked", QuestCategory.SideQuest, UIQuestObjectiveType.OpenProcessplant);
            QuestConfig next = Quest(scope, "Next", QuestCategory.SideQuest, UIQuestObjectiveType.OpenRecycler);
            QuestConfig untracked = Quest(scope, "Untracked", QuestCategory.SideQuest, UIQuestObjectiveType.OpenResearch, next);
            // Record collects the QuestData of each UNTRACKED_SIDEQUEST_ADDED event, in dispatch
            // order.
            List<QuestData> untrackedAdded = scope.Record(QuestEvents.UNTRACKED_SIDEQUEST_ADDED);

            // tracked is added first and becomes the tracked side quest, so untracked and its
            // follow-up arrive untracked.
            quests.TryAddQuest(tracked);
            quests.TryAddQuest(untracked);
            EventBus.Dispatch(UIEvents.OPEN_RESEARCH);

            Assert.True(quests.HasActiveQuest(next));
            Assert.Same(tracked, quests.GetTrackedSideQuest().QuestConfig);
            // Both untracked and next raise the untracked event, in that order, while tracking
            // stays on tracked.
            Assert.Equal(new[] { untracked, next }, untrackedAdded.Select(q => q.QuestConfig));
        }

        [Fact]
        public void OpeningTheCharacterScreenCompletesItsObjective()
        {
            using var scope = new ProgressionScope();
            QuestManager quests = Quests(scope);
            // A bare UIManager and an inactive OverviewMainUI object are built by hand, and their
            // destruction is handed to the scope's Undo.
            var ui = new GameObject("UIManager").AddComponent<UIManager>();
            var screenObject = new GameObject("OverviewMainUI");
            screenObject.SetActive(false);
            scope.Undo(() => Object.DestroyImmediate(screenObject));
            scope.Undo(() => Object.DestroyImmediate(ui.gameObject));
            QuestConfig quest = Quest(scope, "Quest", QuestCategory.SideQuest, UIQuestObjectiveType.OpenCharacterScreen);
            quests.TryAddQuest(quest);
            Assert.True(quests.HasActiveQuest(quest));

            // Opening the overview's main screen is what meets an OpenCharacterScreen objective.
            screenObject.AddComponent<OverviewMainUI>().Open();

            Assert.True(quests.HasCompletedQuest(quest));
        }

        [Fact]
        public void AQuestConfigIsAddedOnlyOnce()
        {
            using var scope = new ProgressionScope();
            QuestManager quests = Quests(scope);
            QuestConfig quest = Quest(scope, "Quest", QuestCategory.MainQuest, UIQuestObjectiveType.OpenResearch);

            Assert.True(quests.TryAddQuest(quest));
            // A second add of the same config returns false, keeps a single quest and logs a
            // duplicate message.
            Assert.False(quests.TryAddQuest(quest));
            Assert.Single(quests.Quests);
            Assert.Contains("QuestConfig duplicated", TestGame.Log);
        }

        [Fact]
        public void ASaveKeepsTheTrackedQuestsAndWhatIsCompleted()
        {
            using var scope = new ProgressionScope();
            QuestManager quests = Quests(scope);
            QuestConfig done = Quest(scope, "Done", QuestCategory.MainQuest, UIQuestObjectiveType.OpenResearch);
            QuestConfig main = Quest(scope, "Main", QuestCategory.MainQuest, UIQuestObjectiveType.OpenRecycler);
            QuestConfig side = Quest(scope, "Side", QuestCategory.SideQuest, UIQuestObjectiveType.OpenProcessplant);
            quests.TryAddQuest(done);
            quests.TryAddQuest(side);
            // done's research objective is met before main is added. The save therefore holds one
            // completed quest, the side quest and main as the tracked main quest.
            EventBus.Dispatch(UIEvents.OPEN_RESEARCH);
            quests.TryAddQuest(main);
            QuestManagerSave save = quests.SaveData();
            // Recording starts after the save, so it captures only what Clear dispatches: a single
            // null, meaning no main quest is tracked.
            List<QuestData> cleared = scope.Record(QuestEvents.TRACKED_MAINQUEST_CHANGED);

            quests.Clear();
            Assert.Empty(quests.Quests);
            Assert.Null(Assert.Single(cleared));
            quests.LoadData(save);

            Assert.Same(main, quests.GetTrackedMainQuest().QuestConfig);
            Assert.Same(side, quests.GetTrackedSideQuest().QuestConfig);
            Assert.True(quests.HasCompletedQuest(done));
            // The loaded main quest still listens for its objective, so opening the recycler
            // completes it.
            EventBus.Dispatch(UIEvents.OPEN_RECYCLER);
            Assert.True(quests.HasCompletedQuest(main));
        }

        [Fact]
        public void ALoadSkipsAQuestWhoseConfigIsGone()
        {
            using var scope = new ProgressionScope();
            QuestManager quests = Quests(scope);
            QuestConfig kept = Quest(scope, "Kept", QuestCategory.MainQuest, UIQuestObjectiveType.OpenResearch);
            quests.TryAddQuest(kept);
            QuestManagerSave save = quests.SaveData();
            // A quest save whose fresh id matches no config is put first, which moves kept to
            // index 1; the tracked main index is set to 1 to follow it.
            save.Quests.Insert(0, new QuestSave { ConfigId = ConfigId.CreateNew(), Objectives = new List<QuestObjectiveSave>() });
            save.TrackedMainQuestIndex = 1;

            quests.Clear();
            quests.LoadData(save);

            // The unknown entry is dropped with a log line. The saved index 1 still resolves to
            // kept, which sits alone in the list after the load.
            Assert.Same(kept, Assert.Single(quests.Quests).QuestConfig);
            Assert.Same(kept, quests.GetTrackedMainQuest().QuestConfig);
            Assert.Contains("Could not load Quest", TestGame.Log);
        }

        [Fact]
        public void AVisitorShipObjectiveIsNotMetByAMerchantShipAlreadyOnItsPad()
        {
            using var scope = new ProgressionScope();
            using var world = new Npcs.NpcWorld();
            QuestManager quests = Quests(scope);
            EntityManager em = Npcs.NpcWorld.EntityManager;
            // A merchant ship already on a pad exists before the quest is added, and the quest
            // must stay active after it is added.
            em.CreateEntity(typeof(SpaceshipTagComponent), typeof(HasLandingPadComponent), typeof(MerchantShipComponent));
            var objective = scope.Config<ShipQuestObjectiveConfig>("Land a visitor ship", "m_shipType", ShipType.VisitorShip);
            QuestConfig quest = scope.Config<QuestConfig>("Visitors", "m_category", QuestCategory.SideQuest, "m_questObjectives", new List<QuestObjectiveConfig> { objective });

            quests.TryAddQuest(quest);
            Assert.True(quests.HasActiveQuest(quest));
            // A ship entity without MerchantShipComponent lands, and its SHIP_LANDED event
            // completes the visitor ship objective.
            EventBus.Dispatch(ShipEvents.SHIP_LANDED, em.CreateEntity(typeof(SpaceshipTagComponent), typeof(HasLandingPadComponent)));

            Assert.True(quests.HasCompletedQuest(quest));
        }

        private static QuestManager Quests(ProgressionScope scope)
        {
            // Fresh supplies a new QuestManager. Its two arrow indicator GameObjects, read by
            // field name, are destroyed through the scope's Undo.
            QuestManager quests = scope.Fresh<QuestManager>();
            scope.Undo(() =>
            {
                Object.DestroyImmediate((GameObject)TestGame.Get(quests, "m_mainQuestArrowIndicator"));
                Object.DestroyImmediate((GameObject)TestGame.Get(quests, "m_sideQuestArrowIndicator"));
            });
            return quests;
        }

        private static QuestConfig Quest(ProgressionScope scope, string name, QuestCategory category, UIQuestObjectiveType objective, QuestConfig next = null)
        {
            var objectives = new List<QuestObjectiveConfig>
            {
                scope.Config<UIQuestObjectiveConfig>(name + " objective", "m_uiQuestObjectiveType", objective)
            };
            // The Tutorial category needs a TutorialQuestConfig, the type whose m_tutorialConfig
            // the tutorial chain test sets. Other categories get a plain QuestConfig, and the
            // field and value pairs are passed to Config in order.
            return category == QuestCategory.Tutorial
                ? scope.Config<TutorialQuestConfig>(name, "m_category", category, "m_questObjectives", objectives, "m_nextQuest", next)
                : scope.Config<QuestConfig>(name, "m_category", category, "m_questObjectives", objectives, "m_nextQuest", next);
        }
    }
}
