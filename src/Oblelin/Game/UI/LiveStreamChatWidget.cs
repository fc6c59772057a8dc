/*
 * Plays scripted live stream chat into a list. Each frame it checks every active message pool and
 * spawns each message whose time offset has passed since that pool started. Progress for each pool
 * is kept in MessagePoolStates, at the same index as the pool in ActiveMessagePools. After any
 * spawn, the layout is rebuilt one frame later and can be scrolled to the bottom.
 */
using System.Collections;
using System.Collections.Generic;
using Oblelin.Engine.UI;
using Oblelin.Game.LiveStream;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class LiveStreamChatWidget : UIWidget
    {
        [SerializeField] private ListView m_chatContainer = null;
        [SerializeField] private ChatLineWidget m_chatLinePrefab = null;
        [SerializeField] private LiveStreamChatData m_chatData = null;
        [SerializeField] private VerticalLayoutGroup m_verticalLayoutGroup = null;
        [SerializeField] private ScrollRect m_scrollRect = null;
        [SerializeField] private bool m_scrollToBottom = false;

        protected override void OnShown()
        {
            base.OnShown();
            m_chatContainer.Clear();
            // Each time the widget is shown, the old lines are removed and the serialized data
            // reference is replaced by the shared instance.
            m_chatData = LiveStreamChatData.Instance;
        }

        private void Update()
        {
            List<LiveStreamMessagePool> activeMessagePools = m_chatData.ActiveMessagePools;
            List<LiveStreamChatData.MessagePoolState> messagePoolStates = m_chatData.MessagePoolStates;

            bool messageSpawned = false;
            for (int i = 0; i < activeMessagePools.Count; ++i)
            {
                LiveStreamMessagePool pool = activeMessagePools[i];
                LiveStreamChatData.MessagePoolState state = messagePoolStates[i];

                // Each pool resumes from the index after its last spawned message.
                for (int j = state.LastMessageIndex; j < pool.Messages.Count; ++j)
                {
                    MessageData msgData = pool.Messages[j];
                    // Message times count seconds on the real-time clock since the pool's
                    // StartTime, so Time.timeScale does not delay them.
                    if (Time.realtimeSinceStartup - state.StartTime >= msgData.Time)
                    {
                        state.LastMessageIndex = j + 1;
                        messagePoolStates[i] = state;
                        SpawnMessage(msgData);
                        messageSpawned = true;
                    }
                }
            }

            if (messageSpawned)
            {
                StartCoroutine(DelayRebuildLayout());
            }
        }

        private IEnumerator DelayRebuildLayout()
        {
            // Waits one frame so the new lines exist before the layout is recomputed.
            yield return null;

            // Switching the layout group off and on makes it recompute the child positions.
            m_verticalLayoutGroup.enabled = false;
            m_verticalLayoutGroup.enabled = true;

            if (m_scrollToBottom)
            {
                // A normalized position of zero is the bottom of the scroll area.
                m_scrollRect.normalizedPosition = Vector2.zero;
            }
        }

        private void SpawnMessage(MessageData messageData)
        {
            var chatLine = m_chatContainer.Add<ChatLineWidget>(m_chatLinePrefab);
            string nickname = messageData.Nickname.ToString();
            string message = messageData.Message.ToString();
            chatLine.Setup(nickname, message);
            chatLine.Show();
        }
    }
}
