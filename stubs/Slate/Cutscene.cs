// Stand-in for Slate.Cutscene: a cutscene whose clock runs from 0 to playTimeMax while it plays; nothing in it is evaluated.
using UnityEngine;

namespace Slate
{
    public class Cutscene : MonoBehaviour
    {
        private bool m_Playing;

        public float currentTime { get; set; }

        public float playTimeMax { get; set; }

        public void Play()
        {
            currentTime = 0f;
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
            currentTime = playTimeMax;
        }

        private void Update()
        {
            if (m_Playing)
            {
                currentTime = Mathf.Min(currentTime + Time.deltaTime, playTimeMax);
                m_Playing = currentTime < playTimeMax;
            }
        }
    }
}
