using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game;
using Oblelin.Game.Character;
using Oblelin.Game.Research;
using Oblelin.Game.SaveLoad;
using Unity.Collections;
using Unity.Entities;
using Xunit;

namespace Oblelin.Tests.SaveLoad
{
    public class NewGameTests
    {
        [Fact]
        public void ANewGameMakesThePlayerInTheStartZoneWithTheResearchesAndWritesTheFirstSave()
        {
            using var game = new PlayedGame(newGame: false);
            var newGames = PlayedGame.Heard(("new game", GameEvents.NEW_GAME));
            Zone start = ObjectDatabase.Instance.GetObject<Zone>(GameConfiguration.Instance.StartZone);

            PlayedGame.NewGame(start);
            PlayedGame.Finish(SaveManager.Instance.Save());

            Assert.Single(newGames);
            Assert.Equal(start, ZoneManager.Instance.CurrentZone);
            using NativeArray<Entity> players = ECS.CreateReadOnlyQuery<PlayerCharacterComponent>().ToEntityArray(Allocator.Temp);
            Assert.Equal(PlayedGame.PLAYER_NAME, ECS.GetObject<EntityNameComponent>(Assert.Single(players)).Name);
            foreach (ResearchConfig research in ObjectDatabase.Instance.GetObjectsList<ResearchConfig>())
            {
                Assert.True(ECS.Exists(ECS.GetExistingSystem<ResearchSystemGroup>().FindResearchEntity(research)), research.name);
            }
            PlayedGame.Finish(SaveManager.Instance.FileManager.Refresh());
            Assert.Equal(PlayedGame.PLAYER_NAME, SaveManager.Instance.FileManager.SaveSlots[0].Savefiles[0].Meta.PlayerName);
            PlayedGame.AssertCleanLog();
        }
    }
}
