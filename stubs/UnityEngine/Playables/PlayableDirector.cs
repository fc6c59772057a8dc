// Stand-in for UnityEngine.Playables.PlayableDirector: plays a playable asset by advancing its time each frame until the asset's duration, then stops; nothing is evaluated.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
        private static readonly List<PlayableDirector> s_Playing = new List<PlayableDirector>();

        private readonly Dictionary<Object, Object> m_Bindings = new Dictionary<Object, Object>();
        [NonSerialized]
        private PlayableGraph m_Graph;

        public event Action<PlayableDirector> stopped;

        public PlayableAsset playableAsset { get; set; }
        public PlayState state { get; private set; }
        public double time { get; set; }
        public double duration => playableAsset != null ? playableAsset.duration : 0d;
        public PlayableGraph playableGraph => m_Graph;

        public void Play()
        {
            if (!m_Graph.IsValid())
            {
                RebuildGraph();
            }
            state = PlayState.Playing;
            if (!s_Playing.Contains(this))
            {
                s_Playing.Add(this);
            }
            PlainPlayerLoop.Register(typeof(PlayableDirector), UpdatePlaying);
        }

        public void Pause()
        {
            state = PlayState.Paused;
            s_Playing.Remove(this);
        }

        /// <summary>
        /// Only pauses and rewinds here and keeps the graph; Unity's Stop also destroys the graph.
        /// </summary>
        public void Stop()
        {
            bool wasPlaying = state == PlayState.Playing;
            Pause();
            time = 0d;
            if (wasPlaying)
            {
                stopped?.Invoke(this);
            }
        }

        /// <summary>
        /// Empty here; Unity evaluates the graph at the director's current time.
        /// </summary>
        public void Evaluate()
        {
        }

        public void RebuildGraph()
        {
            if (m_Graph.IsValid())
            {
                m_Graph.Destroy();
            }
            m_Graph = PlayableGraph.Create();
            m_Graph.AddNode();
        }

        public void SetGenericBinding(Object key, Object value) => m_Bindings[key] = value;

        private static void UpdatePlaying()
        {
            foreach (PlayableDirector director in s_Playing.ToArray())
            {
                if (director == null)
                {
                    s_Playing.Remove(director);
                    continue;
                }
                if (!director.isActiveAndEnabled)
                {
                    continue;
                }
                // Advances by Time.deltaTime times the root playable's speed in every case; Unity
                // takes the clock from the director's timeUpdateMode, and in Manual mode time does
                // not advance.
                director.time += Time.deltaTime * director.m_Graph.GetRootPlayable(0).GetSpeed();
                if (director.time >= director.duration)
                {
                    director.time = director.duration;
                    director.Stop();
                }
            }
        }
    }
}
