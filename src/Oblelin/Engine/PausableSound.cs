/*
 * Wraps one posted Wwise event that can be paused and resumed by posting separate pause and resume
 * events on the same target. An end-of-event callback sets the finished flag, which callers poll
 * through IsFinished. A playing id of 0 marks the sound invalid: it counts as finished from
 * construction, and Pause and Resume do nothing.
 */
using UnityEngine;

namespace Oblelin.Engine
{
    public class PausableSound
    {
        private bool m_eventEnded;
        private uint m_pauseId;
        private uint m_resumeId;
        private uint m_eventId;
        private GameObject m_target;

        public bool IsFinished()
        {
            return m_eventEnded;
        }

        public bool IsValid()
        {
            return m_eventId != 0;
        }

        public PausableSound(uint eventId, GameObject target, uint pauseId, uint resumeId)
        {
            m_target = target;
            m_pauseId = pauseId;
            m_resumeId = resumeId;
            m_eventId = AkSoundEngine.PostEvent(eventId, m_target, (uint)AkCallbackType.AK_EndOfEvent, OnEventEnd, null);
            if (!IsValid())
            {
                Debug.LogError($"Cannot post event {eventId}, id is invalid");
                m_eventEnded = true;
            }
        }

        private void OnEventEnd(System.Object in_cookie, AkCallbackType in_type, System.Object in_info)
        {
            m_eventEnded = true;
        }

        public void Pause()
        {
            if (!IsValid()) return;
            // PostEvent returns 0 when posting fails; in that case the sound is stopped outright
            // and marked finished rather than left running.
            var result = AkSoundEngine.PostEvent(m_pauseId, m_target);
            if (result == 0)
            {
                Debug.LogError($"Event was invalid {result}");
                AkSoundEngine.CancelEventCallback(m_eventId);
                AkSoundEngine.StopPlayingID(m_eventId);
                m_eventEnded = true;
            }
        }

        public void Resume()
        {
            if (!IsValid()) return;
            var result = AkSoundEngine.PostEvent(m_resumeId, m_target);
            if (result == 0)
            {
                Debug.LogError($"Event was invalid {result}");
                AkSoundEngine.CancelEventCallback(m_eventId);
                AkSoundEngine.StopPlayingID(m_eventId);
                m_eventEnded = true;
            }
        }

        public void Cancel()
        {
            // The flag is set before the validity check, so even a sound that never started
            // reports finished. The callback is cancelled before the sound is stopped.
            m_eventEnded = true;
            if (!IsValid()) return;
            AkSoundEngine.CancelEventCallback(m_eventId);
            AkSoundEngine.StopPlayingID(m_eventId);
        }
    }
}
