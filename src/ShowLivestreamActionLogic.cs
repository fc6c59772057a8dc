/*
 * Scene component version of the livestream toggle. Unlike the config asset, it destroys the chat
 * data right after asking for the UI to be deactivated, without waiting for that to finish.
 */
using Oblelin.Engine;
using Oblelin.Game.LiveStream;
using Oblelin.Game.UI;
using UnityEngine;
public class ShowLiveStreamActionLogic : ActionLogic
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
            MonoSingleton<LiveStreamScreenManager>.Instance.SetActiveLivestreamUI(false);
            LiveStreamChatData.Destroy();
        }
    }
}
