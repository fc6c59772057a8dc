/*
 * Asset holding the Wwise events that start background music and mission success and failure
 * music, exposed read-only through a singleton instance.
 */
using UnityEngine;

namespace Oblelin.Engine
{
    [CreateAssetMenu(menuName = "Oblelin/Configs/MusicConfig")]
    public class MusicConfig : SingletonScriptableObject<MusicConfig>
    {
        [SerializeField] private AK.Wwise.Event m_musicStartEvent;
        [SerializeField] private AK.Wwise.Event m_missionSuccessMusicStart;
        [SerializeField] private AK.Wwise.Event m_missionFailMusicStart;

        public AK.Wwise.Event MusicStartEvent => m_musicStartEvent;
        public AK.Wwise.Event MissionSuccessMusicStart => m_missionSuccessMusicStart;
        public AK.Wwise.Event MissionFailMusicStart => m_missionFailMusicStart;
    }
}
