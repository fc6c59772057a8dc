/*
 * Asset action that adds every listed message pool to the live stream chat data when m_activate is
 * set, or removes each one when it is cleared.
 */
using Oblelin.Game.LiveStream;
using UnityEngine;

[CreateAssetMenu(menuName = "Oblelin/Config/Actions/ActivateMessagePoolConfig")]
public class ActivateMessagePoolConfig : ActionConfig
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
