// Stand-in for UnityEngine.AnimationClip: an animation's length, looping and events; sampling poses nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        private readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();

        public float length { get; }
        public bool isLooping { get; }
        public AnimationEvent[] events => m_Events.ToArray();

        public void AddEvent(AnimationEvent evt) => m_Events.Add(evt);

        public void SampleAnimation(GameObject go, float time)
        {
        }
    }
}
