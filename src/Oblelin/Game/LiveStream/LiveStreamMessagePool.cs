using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.LiveStream
{
    /// <summary>
    /// A scripted run of chat messages, each timed from the moment the pool is activated.
    /// </summary>
    [CreateAssetMenu(menuName = "Oblelin/Config/LiveStream/LiveStreamMessagePool")]
    public class LiveStreamMessagePool : ScriptableObject
    {
        [SerializeField] private List<MessageData> m_messages = new List<MessageData>();

        internal List<MessageData> Messages => m_messages;
    }
}
