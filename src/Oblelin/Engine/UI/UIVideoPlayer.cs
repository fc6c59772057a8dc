/*
 * Plays a video from the StreamingAssets folder while the component is enabled and stops it when
 * the component is disabled, rebuilding the URL from m_path each time it is enabled.
 */
using UnityEngine;
using UnityEngine.Video;

namespace Oblelin.Engine.UI
{
    [RequireComponent(typeof(VideoPlayer))]
    public class UIVideoPlayer : MonoBehaviour
    {

        [SerializeField] private string m_path;

        private VideoPlayer m_player;

        private void Awake()
        {
            m_player = GetComponent<VideoPlayer>();
        }

        private void OnEnable()
        {
            // If m_path is a rooted path, Path.Combine returns it unchanged instead of placing it
            // under StreamingAssets.
            m_player.url = System.IO.Path.Combine(Application.streamingAssetsPath, m_path);
            m_player.Play();
        }

        private void OnDisable()
        {
            m_player.Stop();
        }
    }
}
