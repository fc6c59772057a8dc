using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine;
using Oblelin.Engine.ActionGraph;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.Dialog;
using Oblelin.Game.Story;
using Oblelin.Game.UI;
using UnityEngine;
using Xunit;

namespace Oblelin.Tests.Npcs
{
    public class DialogTests
    {
        /// <summary>
        /// An NPC's story talk as the visitor's interaction starts it: the shipped dialog of the
        /// story stage plays on the dialog screen line by line, the voiced line falls back to text
        /// (no sound bank), the chosen answer leads to its line, and the end is announced.
        /// </summary>
        [Fact]
        public void AStoryNpcTalksLineByLineAndTheChosenAnswerLeadsOn()
        {
            using var scope = new DialogScope();
            var story = Singleton<StoryManager>.Instance;
            TestGame.Await(story.Init());
            Graph talk = story.GetStoryDialogs(StoryNPC.Veronika).GetDialog(0);

            System.Threading.Tasks.Task played = scope.Manager.Play(talk, DialogPriority.High, 0, default, Property.Create("Visitor", scope.Player));

            Assert.Equal("Veronika: Welcome to the camp.", scope.Line());
            Assert.Contains("Cannot post event", TestGame.Log);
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
        /// A talk waits for the main HUD to start, and a running one holds still while another
        /// screen is on top, going on when the HUD is back.
        /// </summary>
        [Fact]
        public void ATalkWaitsForTheHudAndHoldsStillUnderAnotherScreen()
        {
            using var scope = new DialogScope();
            Graph talk = DialogScope.Graph(DialogScope.Line("Dialog/veronika_hello"), DialogScope.Wait(0.3f), DialogScope.Line("Dialog/veronika_ask"));
            TestGame.Await(scope.UI.Push<SettingOptionsWindowUI>());

            scope.Manager.Play(talk, DialogPriority.Medium);
            TestGame.RunFrames(10);
            Assert.IsType<SettingOptionsWindowUI>(scope.UI.CurrentScreen);
            TestGame.Await(scope.UI.PopScreen());
            Assert.Equal("Veronika: Welcome to the camp.", scope.Line());
            scope.Next();
            DialogScope.RunUntil(() => scope.UI.CurrentScreen is MainHUD);
            TestGame.Await(scope.UI.Push<SettingOptionsWindowUI>());
            DialogScope.RunFor(0.6f);
            Assert.IsType<SettingOptionsWindowUI>(scope.UI.CurrentScreen);
            TestGame.Await(scope.UI.PopScreen());

            Assert.Equal("Veronika: Will you help us?", scope.Line());
            scope.Next();
            DialogScope.RunUntil(() => scope.Finished.Count == 1);
        }
    }
}
