using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Building;
using Oblelin.Game.Phase;
using Oblelin.Game.Research;
using Unity.Entities;
using Oblelin.Engine.UI;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.UI;
using Oblelin.Tests.Framework;
using Oblelin.Tests.SaveLoad;
using Oblelin.Engine.Database;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Engine.GeneralECS.Runtime.Common;
using UnityEngine;
using Xunit;

namespace Oblelin.Tests.BaseBuilding
{
    public class ResearchTests
    {
        private static ResearchConfig Basics => BaseWorld.Config<ResearchConfig>(15, 1);
        private static ResearchConfig Storage => BaseWorld.Config<ResearchConfig>(15, 2);
        private static ResearchConfig Advanced => BaseWorld.Config<ResearchConfig>(15, 3);

        /// <summary>
        /// A new game's base camp where the player built the headquarters, a generator and the lab
        /// (10 research points a day) from the build menu; the lab is returned.
        /// </summary>
        internal static Entity PoweredLab()
        {
            Economy.Earn.Planks(3);
            BuildMenu.Build(1, 1, 3f, 5f);
            BuildMenu.Build(2, 1, 7f, 5f);
            return BuildMenu.Build(1, 2, 11f, 5f);
        }

        [Fact]
        public void PointsOverTheFirstResearchGoToTheNextInQueueWhichStaysQueuedBelowItsRequirement()
        {
            using var game = new PlayedGame();
            Entity lab = PoweredLab();
            ResearchHelper.StartResearch(lab, Storage);
            ResearchHelper.StartResearch(lab, Basics);

            BuildMenu.NextDay();

            Assert.True(ECS.GetExistingSystem<ResearchSystemGroup>().IsResearched(Storage));
            Entity basics = Basics.FindResearchEntity();
            Assert.True(basics.TryGetProgress(out ResearchProgressComponent progress));
            Assert.Equal(2, progress.Current);
            Assert.Equal(new[] { basics }, new[] { lab.GetQueue()[0].Value });
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// A new game's base camp: the player builds the headquarters, a generator and the lab
        /// from the build menu, starts the tree's first research at the lab's console, and the
        /// day's research points complete it and unlock the research that requires it.
        /// </summary>
        [Fact]
        public void TheLabBuiltFromTheBuildMenuResearchesWhatItsConsoleStarts()
        {
            using var game = new PlayedGame();
            Entity lab = PoweredLab();
            Assert.False(ResearchHelper.CanStartResearch(lab, Advanced));
            var researched = BaseWorld.Heard(ResearchEvents.ON_RESEARCH_RESEARCHED);
            var console = BuildMenu.Interact<OpenResearchUIInteractionExecutor>(lab);

            ResearchUI window = Hud.Window<ResearchUI>();
            var tree = (ListView)TestGame.Get(TestGame.Get(window, "m_tree"), "m_researchContainer");
            Assert.Equal(3, tree.Count);
            ((OblelinHoldButton)TestGame.Get(tree[0], "m_holdButton")).OnActivated.Invoke();
            Assert.Equal(new[] { Basics.FindResearchEntity() }, new[] { lab.GetQueue()[0].Value });
            BuildMenu.Close(console, window);
            BuildMenu.NextDay();

            ResearchSystemGroup research = ECS.GetExistingSystem<ResearchSystemGroup>();
            Assert.True(research.IsResearched(Basics));
            Assert.Equal(new[] { Basics }, researched);
            Assert.Equal(0, lab.GetQueue().Length);
            Assert.True(research.IsUnlocked(Advanced));
            Assert.True(ResearchHelper.CanStartResearch(lab, Advanced));
            PlayedGame.AssertCleanLog();
        }
    }
}
