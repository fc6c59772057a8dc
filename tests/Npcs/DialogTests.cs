using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.ActionGraph;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using I2.Loc;
using Oblelin.Game.Dialog;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Oblelin.Game.Story;
using Oblelin.Game.UI;
using Oblelin.Tests.Framework;
using Oblelin.Tests.SaveLoad;
using Oblelin.Game;
using Oblelin.Game.Interactions;
using Oblelin.Game.Input;
using Game.General.Scripts.Player;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using TMPro;
using UnityEngine;
using Xunit;

namespace Oblelin.Tests.Npcs
{
    public class DialogTests
    {
        /// <summary>
        /// An NPC's story talk as the visitor's interaction starts it: the shipped dialog of the
        /// story stage plays on the dialog screen line by line, the chosen answer leads to its line, and the end is announced.
        /// </summary>
        [Fact]
        public void AStoryNpcTalksLineByLineAndTheChosenAnswerLeadsOn()
        {
            using var scope = new DialogScope();
            var story = Singleton<StoryManager>.Instance;
            TestGame.Await(story.Init());
            Graph talk = story.GetStoryDialogs(StoryNPC.Veronika).GetDialog(0);

            Task played = scope.Manager.Play(talk, DialogPriority.High, 0, default, Property.Create("Visitor", scope.Player));

            Assert.Equal("Veronika: Welcome to the camp.", scope.Line());
            scope.Next();
            Assert.Equal("Veronika: Will you help us?", scope.Line());
            Assert.Equal(new[] { "Yes", "Not now" }, scope.Answers());
            scope.Answer(0);
            Assert.Equal("Veronika: Thank you.", scope.Line());
            Assert.Empty(scope.Finished);
            scope.Next();
            TestGame.Await(played);

            Assert.Same(talk, Assert.Single(scope.Finished));
            Assert.IsType<MainHUD>(scope.UI.CurrentScreen);
            Assert.DoesNotContain("Exception", TestGame.Log);
            TestGame.Await(story.Deinit());
        }

        /// <summary>
        /// The story brings Veronika to the base camp when the quest of the ranks is done: she
        /// comes with the base camp's objects, and the player's interaction with her starts her
        /// shipped dialog of that story stage on the dialog screen.
        /// </summary>
        [Fact]
        public void VeronikaComesToTheBaseCampWithTheStoryAndTalksToThePlayer()
        {
            using var game = new PlayedGame();
            UIManager ui = UIManager.Instance;
            MainHUD hud = ui.GetComponentInChildren<MainHUD>();
            ((OblelinButton)TestGame.Get(hud.GetComponentInChildren<MenuButtonGroup>(), "m_overviewButton")).OnClick.Invoke();
            FrameworkScope.RunUntil(() => ui.CurrentScreen is OverviewEntranceUI && !ui.IsBusy);
            ui.GetComponentInChildren<OverviewMenuUI>().Select(OverviewMenuUI.Category.Promotion);
            FrameworkScope.RunUntil(() => ui.CurrentScreen is Oblelin.Game.UI.Promotion.PromotionScreenUI && !ui.IsBusy);
            ui.OnCancel(null);
            FrameworkScope.RunUntil(() => ui.CurrentScreen is MainHUD && !ui.IsBusy);
            Assert.Equal(StoryEvent.Veronika_Landing, StoryManager.Instance.CurrentStoryEvent);
            VisitorLogic veronika = null;
            FrameworkScope.RunUntil(() => (veronika = Object.FindObjectOfType<VisitorLogic>()) != null);
            TestGame.RunFrames(2);

            // The player walks up to her and presses the interact key.
            var talk = veronika.GetComponentInChildren<InteractableObject>();
            Oblelin.Tests.Economy.InteractionTests.WalkUpTo(talk);
            Oblelin.Tests.Combat.TripTests.Press(InputManager.General.Interact);
            FrameworkScope.RunUntil(() => ui.CurrentScreen is DialogUI);
            object box = TestGame.Get(ui.CurrentScreen, "m_dialogBox");
            FrameworkScope.RunUntil(() => ((TextTyper)TestGame.Get(box, "m_dialogText")).TextComponent.text == "Welcome to the camp.");

            Assert.Equal("Veronika", ((TMP_Text)TestGame.Get(box, "m_name")).text);
            Assert.False(talk.IsInteractable);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// A talk waits for the main HUD to start, and a running one holds still while another
        /// screen is on top, going on when the HUD is back.
        /// </summary>
        [Fact]
        public void ATalkWaitsForTheHudAndHoldsStillUnderAnotherScreen()
        {
            using var scope = new DialogScope();
            Graph talk = DialogScope.Graph(DialogScope.Line("Dialog/veronika_hello"), DialogScope.Wait(1f), DialogScope.Line("Dialog/veronika_ask"));
            TestGame.Await(scope.UI.Push<SettingOptionsWindowUI>());

            scope.Manager.Play(talk, DialogPriority.Medium);
            TestGame.RunFrames(10);
            Assert.IsType<SettingOptionsWindowUI>(scope.UI.CurrentScreen);
            TestGame.Await(scope.UI.PopScreen());
            Assert.Equal("Veronika: Welcome to the camp.", scope.Line());
            scope.Next();
            FrameworkScope.RunUntil(() => scope.UI.CurrentScreen is MainHUD);
            TestGame.Await(scope.UI.Push<SettingOptionsWindowUI>());
            DialogScope.RunFor(1.5f);
            Assert.IsType<SettingOptionsWindowUI>(scope.UI.CurrentScreen);
            TestGame.Await(scope.UI.PopScreen());

            Assert.Equal("Veronika: Will you help us?", scope.Line());
            scope.Next();
            FrameworkScope.RunUntil(() => scope.Finished.Count == 1);
        }

        /// <summary>
        /// A higher-priority talk cuts in at the running one's pause between lines and stops it;
        /// a low one asked for while another runs is dropped.
        /// </summary>
        [Fact]
        public void AHigherPriorityTalkCutsInAndALowOneIsDropped()
        {
            using var scope = new DialogScope();
            Graph talk = DialogScope.Graph(DialogScope.Line("Dialog/veronika_hello"), DialogScope.Wait(1f), DialogScope.Line("Dialog/veronika_ask"));
            Graph urgent = DialogScope.Graph(DialogScope.Line("Dialog/veronika_thanks"));
            scope.Manager.Play(talk, DialogPriority.Medium);
            Assert.Equal("Veronika: Welcome to the camp.", scope.Line());

            TestGame.Await(scope.Manager.Play(DialogScope.Graph(DialogScope.Line("Dialog/veronika_ask")), DialogPriority.Low));
            scope.Manager.Play(urgent, DialogPriority.High);
            scope.Next();
            Assert.Equal("Veronika: Thank you.", scope.Line());
            scope.Next();

            FrameworkScope.RunUntil(() => scope.Finished.Count == 2);
            Assert.Equal(new[] { talk, urgent }.ToHashSet(), scope.Finished.ToHashSet());
            Assert.IsType<MainHUD>(scope.UI.CurrentScreen);
            Assert.DoesNotContain("Exception", TestGame.Log);
        }

        /// <summary>
        /// Two talks that start together: the later one puts the earlier one on hold. A low talk
        /// asked for just as that one ends waits for the talk on hold instead of cutting in.
        /// </summary>
        [Fact]
        public void ALowTalkAskedForAsATalkEndsWaitsForTheOneOnHold()
        {
            using var scope = new DialogScope();
            Graph low = DialogScope.Graph(DialogScope.Line("Dialog/veronika_thanks"));
            EventBus.AddListener<Graph>(DialogEvents.DIALOG_FINISHED_EXECUTION, _ =>
            {
                if (scope.Finished.Count == 1)
                {
                    scope.Manager.Play(low, DialogPriority.Low);
                }
            });
            TestGame.Await(scope.UI.Push<SettingOptionsWindowUI>());
            foreach (string term in new[] { "Dialog/veronika_hello", "Dialog/veronika_ask" })
            {
                scope.Manager.Play(DialogScope.Graph(DialogScope.Line(term), DialogScope.Wait(1f), DialogScope.Line(term)), DialogPriority.Medium);
            }
            TestGame.RunFrames(2);
            TestGame.Await(scope.UI.PopScreen());

            string line;
            do
            {
                line = scope.Line();
                scope.Next();
                DialogScope.RunFor(0.2f);
            }
            while (scope.Finished.Count < 3);

            Assert.Equal("Veronika: Thank you.", line);
            Assert.Same(low, scope.Finished[2]);
        }

        /// <summary>
        /// The caller's token stops its own talk mid-line and the one waiting behind it goes on;
        /// a zone unload stops the running talk and drops those waiting.
        /// </summary>
        [Fact]
        public void TheCallersTokenStopsItsTalkAndAZoneUnloadStopsAll()
        {
            using var scope = new DialogScope();
            using var token = new CancellationTokenSource();
            Graph first = DialogScope.Graph(DialogScope.Line("Dialog/veronika_hello"));
            Graph second = DialogScope.Graph(DialogScope.Line("Dialog/veronika_ask"));
            scope.Manager.Play(first, DialogPriority.Medium, 0, token.Token);
            Assert.Equal("Veronika: Welcome to the camp.", scope.Line());
            scope.Manager.Play(second, DialogPriority.Medium);

            token.Cancel();
            Assert.Equal("Veronika: Will you help us?", scope.Line());
            Assert.Equal(new[] { first }, scope.Finished);

            Task waiting = scope.Manager.Play(DialogScope.Graph(DialogScope.Line("Dialog/veronika_thanks")), DialogPriority.Medium);
            var zones = new ZoneManager();
            zones.SetZone(ScriptableObject.CreateInstance<Zone>());
            TestGame.Await(zones.UnloadZone());
            TestGame.Await(waiting);
            FrameworkScope.RunUntil(() => scope.Finished.Count == 2);
            Assert.Equal(new[] { first, second }, scope.Finished);
            Assert.IsType<MainHUD>(scope.UI.CurrentScreen);
            Assert.DoesNotContain("Exception", TestGame.Log);
        }

        /// <summary>
        /// The answer taken leads to its outcome: the reward behind it stocks the warehouse, and a
        /// reward the warehouse has no room for is left out while the others are still given.
        /// </summary>
        [Fact]
        public void AChosenAnswersRewardGoesToTheWarehouseAsFarAsItFits()
        {
            using var scope = new DialogScope();
            // A warehouse of one stack.
            var inventory = InventorySystem.Instance;
            inventory.RemoveStorage(StorageType.Warehouse);
            IStorage warehouse = inventory.CreateStorage(StorageType.Warehouse, 1);
            inventory.AddStorage(StorageType.Warehouse, warehouse);
            var planks = new ConfigId { m_high = 12, m_low = 10 };
            var beam = new ConfigId { m_high = 12, m_low = 11 };
            var reward = TestGame.Set(new DilemmaRewardActionNode(), "m_rewards", new List<ItemQuantity> { new ItemQuantity(planks, 5), new ItemQuantity(beam, 5) });
            DialogNode ask = DialogScope.Line("Dialog/veronika_ask");
            TestGame.Set(ask, "m_choices", new LocalizedString[] { "Dialog/veronika_answer_yes", "Dialog/veronika_answer_no" });
            TestGame.Set(ask, "m_choicesResult", new ExecutionNode[] { reward, null });
            Graph talk = DialogScope.Graph(ask);
            talk.AddNode(reward);

            scope.Manager.Play(talk, DialogPriority.High);
            scope.Line();
            scope.Answer(0);
            FrameworkScope.RunUntil(() => scope.Finished.Count == 1);

            Assert.Equal(5, warehouse.GetQuantity(item => item.Config.Id == planks));
            Assert.Equal(0, warehouse.GetQuantity(item => item.Config.Id == beam));
        }
    }
}
