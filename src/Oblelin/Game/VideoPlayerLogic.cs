/*
 * Plays a video from StreamingAssets through the attached VideoPlayer. The Player property fetches
 * that component on first use and subscribes to its prepare-completed and error callbacks;
 * OnDestroy unsubscribes only if that fetch happened. Prepare clears the error flag, checks that a
 * valid stream is set, points the player at the stream's URL and starts preparing. Completion is
 * forwarded as PrepareCompleted with this wrapper as the argument, and errors set
 * LastOperationHasError and are logged. Play and Stop pass straight through to the player.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using UnityEngine;
using UnityEngine.Video;

namespace Oblelin.Game
{
    /// <summary>
    /// Plays a video file from StreamingAssets on the attached VideoPlayer; Prepare must finish
    /// (PrepareCompleted) before Play shows the first frame.
    /// </summary>
    [RequireComponent(typeof(VideoPlayer))]
    public class VideoPlayerLogic : MonoBehaviour
    {
        /// <summary>
        /// Null until Player is first read.
        /// </summary>
        private VideoPlayer m_videoPlayer;

        public event Action<VideoPlayerLogic> PrepareCompleted;

        public StreamingAssetObject Stream { get; set; }

        /// <summary>
        /// Set when the player reports an error, cleared by the next Prepare.
        /// </summary>
        public bool LastOperationHasError { get; private set; }

        /// <summary>
        /// Reading IsValid goes through Player too, so even this check fetches the component and
        /// subscribes the handlers.
        /// </summary>
        public bool IsValid => Player != null && Stream != null && Stream.IsValid;
        public bool IsPrepared => Player.isPrepared;
        public bool IsPlaying => Player.isPlaying;
        public double Time => Player.time;

        private VideoPlayer Player
        {
            get
            {
                if (m_videoPlayer == null)
                {
                    m_videoPlayer = GetComponent<VideoPlayer>();
                    m_videoPlayer.prepareCompleted += OnPrepareCompleted;
                    m_videoPlayer.errorReceived += OnErrorReceived;
                }
                return m_videoPlayer;
            }
        }

        public void SetVideoData(VideoData videoData)
        {
            Stream = videoData.Stream;
        }

        public void Prepare()
        {
            // The flag is cleared before the validity check, so a call on an invalid stream
            // returns with no error and raises no PrepareCompleted.
            LastOperationHasError = false;
            if (!IsValid)
            {
                return;
            }
            // The URL is read from Stream on every Prepare, so a new Stream takes effect at the
            // next Prepare.
            Player.url = Stream.GetUrl();
            Player.Prepare();
        }

        public void Play()
        {
            Player.Play();
        }

        public void Stop()
        {
            Player.Stop();
        }

        private void OnPrepareCompleted(VideoPlayer source)
        {
            PrepareCompleted?.Invoke(this);
        }

        private void OnErrorReceived(VideoPlayer source, string message)
        {
            LastOperationHasError = true;
            Debug.LogError($"Video error on {source.url}: {message}");
        }

        private void OnDestroy()
        {
            // If Player was never read, no handlers were added and there is nothing to remove.
            if (m_videoPlayer != null)
            {
                m_videoPlayer.prepareCompleted -= OnPrepareCompleted;
                m_videoPlayer.errorReceived -= OnErrorReceived;
            }
        }
    }
}
