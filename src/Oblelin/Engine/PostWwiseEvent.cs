/*
 * Posts Wwise events by name on this GameObject and records each posted id, one entry per post.
 * Stop issues a stop action for every recorded event on this GameObject and then clears the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine
{
    public class PostWwiseEvent : MonoBehaviour
    {
        private List<uint> m_activeSounds = new List<uint>();
        public void PostEvent(string eventString)
        {
            var soundId = AkSoundEngine.GetIDFromString(eventString);
            m_activeSounds.Add(soundId);
            AkSoundEngine.PostEvent(soundId, gameObject);
        }
        public void Stop()
        {
            foreach (var soundId in m_activeSounds)
            {
                AkSoundEngine.ExecuteActionOnEvent(soundId
                    , AkActionOnEventType.AkActionOnEventType_Stop
                    , gameObject);
            }
            m_activeSounds.Clear();
        }
    }
}
