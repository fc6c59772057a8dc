using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.Dialog
{
    /// <summary>
    /// The Wwise events that pause and resume a playing voice-over line.
    /// </summary>
    [CreateAssetMenu(fileName = "VoiceOverConfig", menuName = "Oblelin/Config/Voice Over")]
    public class VoiceOverConfig : SingletonScriptableObject<VoiceOverConfig>
    {
        [SerializeField] private AK.Wwise.Event m_pauseEvent;
        [SerializeField] private AK.Wwise.Event m_resumeEvent;

        public AK.Wwise.Event PauseEvent => m_pauseEvent;
        public AK.Wwise.Event ResumeEvent => m_resumeEvent;
    }
}
