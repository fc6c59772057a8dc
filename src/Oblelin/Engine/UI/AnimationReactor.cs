/*
 * Plays an AnimationClip on an Animator through a short-lived PlayableGraph when a UI event
 * selects an entry. Apply destroys the graph of an earlier playback. For instant events it then
 * samples the clip at its last frame; otherwise it starts Play. Play creates an unscaled-time
 * graph, records it in m_current, waits in DoAnimation until the clip is done or the graph is
 * gone, and destroys the graph afterwards.
 */
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;

namespace Oblelin.Engine.UI
{
    [System.Serializable]
    public class AnimationReactorData : ReactorData
    {
        [SerializeField] private AnimationClip m_clip;
        public bool IsEmpty => m_clip == null;

        public void SetInstant(Animator animator)
        {
            m_clip.SampleAnimation(animator.gameObject, m_clip.length);
        }

        public async Task DoAnimation(Animator animator, PlayableGraph graph, CancellationToken cancellationToken)
        {
            var output = AnimationPlayableOutput.Create(graph, "Clip", animator);
            var playable = AnimationClipPlayable.Create(graph, m_clip);
            // Non-looping clips get a duration so IsDone turns true at the clip's end. Looping
            // clips keep playing until the graph is destroyed or the wait is cancelled.
            if (!m_clip.isLooping)
            {
                playable.SetDuration(m_clip.length);
            }
            output.SetSourcePlayable(playable);
            graph.Play();
            // The IsValid check lets the wait end when a newer Apply destroys this graph first.
            await UITaskUtils.WaitUntil(() => !graph.IsValid() || playable.IsDone(), cancellationToken);

        }
    }

    public class AnimationReactor : UIEventReactor<AnimationReactorData, Animator>
    {
        private PlayableGraph? m_current;
        /// <summary>
        /// In trigger mode, an event whose entry has no clip leaves the current playback running
        /// instead of stopping it. With the mode off, such an event stops playback.
        /// </summary>
        [SerializeField] private bool m_triggerMode = true;

        protected override void Apply(AnimationReactorData data, bool instant, IAnimationProcess process, CancellationToken cancellationToken)
        {
            if (m_current != null && m_current.Value.IsValid() && (!m_triggerMode || !data.IsEmpty))
            {
                m_current.Value.Destroy();
            }
            if (data.IsEmpty)
            {
                return;
            }
            if (m_current != null && m_current.Value.IsValid())
            {
                m_current.Value.Destroy();
            }

            if (instant)
            {
                data.SetInstant(Target);
            }
            else
            {
                process.Add(Play(data, cancellationToken));
            }
        }

        private async Task Play(AnimationReactorData data, CancellationToken cancellationToken)
        {
            PlayableGraph graph = PlayableGraph.Create();
            m_current = graph;
            // Unscaled game time keeps the clip advancing when Time.timeScale is zero or changed.
            graph.SetTimeUpdateMode(DirectorUpdateMode.UnscaledGameTime);
            await data.DoAnimation(Target, graph, cancellationToken);
            // A newer Apply may already have destroyed this graph, so validity is checked before
            // destroying it.
            if (graph.IsValid())
            {
                graph.Destroy();
            }
        }
    }
}
