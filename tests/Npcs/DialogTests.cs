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
    }
}
