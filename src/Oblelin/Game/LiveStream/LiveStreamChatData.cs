using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.LiveStream
{
    /// <summary>
    /// The live stream chat's running state: the active message pools and, at the same index, how
    /// far each has played. It exists between Create and Destroy.
    /// </summary>
    public class LiveStreamChatData : ScriptableObject
    {
        public struct MessagePoolState
        {
            /// <summary>
            /// Real time at activation; message times count from here.
            /// </summary>
            public float StartTime;
            public int LastMessageIndex;
        }

        private static LiveStreamChatData m_instance;

        public static LiveStreamChatData Instance => m_instance;

        private readonly List<LiveStreamMessagePool> m_activeMessagePools = new List<LiveStreamMessagePool>();
        private readonly List<MessagePoolState> m_messagePoolStates = new List<MessagePoolState>();

        public List<LiveStreamMessagePool> ActiveMessagePools => m_activeMessagePools;
        public List<MessagePoolState> MessagePoolStates => m_messagePoolStates;

        public static void Create()
        {
            if (m_instance == null)
            {
                m_instance = CreateInstance<LiveStreamChatData>();
            }
        }

        public static void Destroy()
        {
            if (m_instance != null)
            {
                Object.Destroy(m_instance);
                m_instance = null;
            }
        }

        /// <summary>
        /// Starts the pool from its first message; a pool already active is left as it is.
        /// </summary>
        public void ActivateMessagePool(LiveStreamMessagePool pool)
        {
            if (m_activeMessagePools.Contains(pool))
            {
                return;
            }

            m_activeMessagePools.Add(pool);
            m_messagePoolStates.Add(new MessagePoolState { StartTime = Time.realtimeSinceStartup, LastMessageIndex = 0 });
        }

        public void RemoveMessagePool(LiveStreamMessagePool pool)
        {
            int index = m_activeMessagePools.IndexOf(pool);
            if (index >= 0)
            {
                m_activeMessagePools.RemoveAt(index);
                m_messagePoolStates.RemoveAt(index);
            }
        }
    }
}
