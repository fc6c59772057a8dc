/*
 * Plays one cinematic from a serialized list and returns once it finishes or is skipped. Play
 * waits twice: first for the video player to become prepared, fail or become invalid, then for
 * playback to stop. Each wait also ends on the skip button or through a cancellation scope built
 * from the UI cancel action and the caller's token. Update guards both phases in real time. A
 * prepare that lasts three seconds presses the skip button, and a video whose time stops advancing
 * for three seconds is stopped. The video image stays black until playback starts, then fades to
 * white.
 */
using Oblelin.Engine.UI;
using DG.Tweening;
using Oblelin.Game;
using Oblelin.Game.Input;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class CinematicScreen : UIScreen
{
    [SerializeField] private List<VideoData> m_cinematics = new List<VideoData>();

    [SerializeField] private VideoPlayerLogic m_videoPlayer;
    [SerializeField] private RawImage m_videoTarget;
    [SerializeField] private OblelinButton m_skipButton;

    bool m_videoStarted;
    float m_videoIsStuckTime = 0;
    double m_videoCurrentTime = 0;
    const float VIDEO_AWAIT_TIME_SECONDS = 3f;

    float m_startedToPrepare = 0;

    protected override void OnShown()
    {
        base.OnShown();
        m_videoTarget.color = Color.black;
    }

    public async Task Play(int cinematicIndex, CancellationToken cancellationToken = default)
    {
        m_videoStarted = false;

        // An out-of-range index keeps whatever video data the player already had, rather than
        // failing.
        if (cinematicIndex >= 0 && cinematicIndex < m_cinematics.Count)
        {
            m_videoPlayer.SetVideoData(m_cinematics[cinematicIndex]);
        }

        bool videoIsBroken = false;

        m_videoTarget.color = Color.black;

        try
        {
            m_videoPlayer.Stop();
            // A nonzero value arms the prepare timeout in Update, and resetting it to 0 after the
            // wait disarms it.
            m_startedToPrepare = Time.realtimeSinceStartup;
            m_videoPlayer.Prepare();

            using (var cancelScope = new UICancellationScope(InputManager.UI.Cancel, cancellationToken))
            {
                await Task.WhenAny(
                    UITaskUtils.WaitForUnityEvent(m_skipButton.OnClick, cancelScope.Token),
                    UITaskUtils.WaitUntil(() => !m_videoPlayer.IsValid || m_videoPlayer.LastOperationHasError || m_videoPlayer.IsPrepared, cancelScope.Token)
                );
            }
            m_startedToPrepare = 0;
        }
        catch (Exception e)
        {
            // Any exception from the prepare phase skips playback, but the second wait below still
            // runs.
            videoIsBroken = true;
            Debug.LogException(e);
        }

        if (videoIsBroken == false)
        {
            // SetUpdate(true) runs the fade on unscaled time, so it still completes while
            // Time.timeScale is 0.
            var tween = m_videoTarget.DOColor(Color.white, 0.2f).SetUpdate(true);
            try
            {
                m_videoPlayer.Play();
                m_videoStarted = true;
            }
            catch (Exception e)
            {
                // Completing the tween leaves the image fully white instead of stuck mid-fade.
                tween.Kill(complete: true);
                Debug.LogException(e);
            }
        }

        using (var cancelScope = new UICancellationScope(InputManager.UI.Cancel, cancellationToken))
        {
            // Ends when skip is pressed, the player errors or becomes invalid, or it reports that
            // it is not playing.
            await Task.WhenAny(
                UITaskUtils.WaitForUnityEvent(m_skipButton.OnClick, cancelScope.Token),
                UITaskUtils.WaitUntil(() => !m_videoPlayer.IsValid || m_videoPlayer.LastOperationHasError || m_videoPlayer.IsPlaying == false, cancelScope.Token)
            );
            m_videoPlayer.Stop();
        }
    }

    protected override void OnCancel()
    {
    }

    private void Update()
    {
        if (m_videoStarted && m_videoPlayer != null)
        {
            var videoTime = m_videoPlayer.Time;
            // Exact equality on the time detects a frame with no progress. The first such frame
            // stamps when the stall began, and any later advance clears the stamp.
            if (m_videoCurrentTime == videoTime)
            {
                if (m_videoIsStuckTime == 0)
                {
                    Debug.LogWarning($"[CINEMATIC_SCREEN] video is stuck {m_videoCurrentTime}");
                    m_videoIsStuckTime = Time.realtimeSinceStartup;
                }
            }
            else
            {
                m_videoIsStuckTime = 0;
            }
            m_videoCurrentTime = videoTime;

            // For example, if the stall was first seen at 10.0 s of real time, the video is
            // stopped on the first frame at or after 13.0 s.
            if (m_videoIsStuckTime != 0 && Time.realtimeSinceStartup - m_videoIsStuckTime >= VIDEO_AWAIT_TIME_SECONDS)
            {
                //skip the video probably failed to play
                Debug.LogWarning("[CINEMATIC_SCREEN] playback failed. skipping the video");
                m_videoPlayer.Stop();
                m_videoStarted = false;
                m_videoIsStuckTime = 0;
            }
        }


        if (m_startedToPrepare != 0)
        {
            if (Time.realtimeSinceStartup - m_startedToPrepare >= VIDEO_AWAIT_TIME_SECONDS)
            {
                //skip the video probably failed to load
                Debug.LogWarning("[CINEMATIC_SCREEN] prepare video failed. skipping the video");
                // Simulates a skip, so that the prepare wait in Play, which listens on the
                // button's OnClick, can finish.
                m_skipButton.Press();
            }
        }
    }
}
