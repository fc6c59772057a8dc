/*
 * Scene-component version of the message pool action: it activates or removes every listed live
 * stream message pool, depending on m_activate.
 */
using Oblelin.Game.LiveStream;
using UnityEngine;

public class ActivateMessagePoolLogic : ActionLogic
{
    [SerializeField] bool m_activate = true;
    [SerializeField] LiveStreamMessagePool[] m_messagePools;

    public override void ExecuteAction()
    {
        for (int i = 0; i < m_messagePools.Length; i++)
        {
            if (m_activate)
            {
                LiveStreamChatData.Instance.ActivateMessagePool(m_messagePools[i]);
            }
            else
            {
                LiveStreamChatData.Instance.RemoveMessagePool(m_messagePools[i]);
            }
        }
    }
}
