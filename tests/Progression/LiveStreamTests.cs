using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine.Database;
using Oblelin.Game.LiveStream;
using Oblelin.Game.UI;
using Oblelin.Tests.Framework;
using Oblelin.Tests.SaveLoad;
using TMPro;
using Xunit;

namespace Oblelin.Tests.Progression
{
    public class LiveStreamTests
    {
        private static ActionConfig Action(long low) => ObjectDatabase.Instance.GetObject<ActionConfig>(new ConfigId { m_high = 24, m_low = low });

        [Fact]
        public void TheStoryShowsTheLiveStreamChatWhichPlaysItsPoolsMessages()
        {
            using var scope = new FrameworkScope();
            scope.UI();

            ActionSystem.ExecuteActionConfigs("Stream", new List<ActionConfig> { Action(40), Action(41) });
            var chat = LiveStreamScreenManager.Instance.GetComponentInChildren<LiveStreamChatWidget>();
            PlayedGame.RunUntil(() => chat.GetComponentsInChildren<ChatLineWidget>().Length == 2);

            Assert.True(chat.IsShowing);
            Assert.Equal(new[] { "Viewer: Hello!", "Viewer: Wow" }, chat.GetComponentsInChildren<TMP_Text>().Select(text => text.text));
            Assert.DoesNotContain("Exception", TestGame.Log);
            LiveStreamChatData.Destroy();
        }
    }
}
