/*
 * Config action that shows or hides the livestream UI. Showing creates the chat data before it
 * activates the UI. Hiding deactivates the UI first and destroys the chat data only after that
 * step completes.
 */
using Oblelin.Engine;
using Oblelin.Game.LiveStream;
using Oblelin.Game.UI;
using UnityEngine;

[CreateAssetMenu(menuName = "Oblelin/Config/Actions/ShowLiveStreamActionConfig")]
public class ShowLiveStreamActionConfig : ActionConfig
{
    [SerializeField]
    bool m_show = false;

    public override void ExecuteAction()
    {
        if (m_show)
        {
            LiveStreamChatData.Create();
            MonoSingleton<LiveStreamScreenManager>.Instance.SetActiveLivestreamUI(true);
        }
        else
        {
            // Destroy is deferred to the continuation, so the chat data stays in place while the
            // UI is still closing.
            MonoSingleton<LiveStreamScreenManager>.Instance.SetActiveLivestreamUI(false)
                .UnityContinueWith(() =>
                {
                    LiveStreamChatData.Destroy();
                });
        }
    }
}
