// Stand-in for UnityEngine.AnimationClip: a blank clip, its length, looping and the events it fires at their times; sampling poses nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        internal float m_Length;
        internal bool m_Loop;
        internal List<AnimationEvent> m_Events = new List<AnimationEvent>();

        public float length => m_Length;
        public bool isLooping => m_Loop;
        public AnimationEvent[] events => m_Events.ToArray();

        public void AddEvent(AnimationEvent evt) => m_Events.Add(evt);

        public void SampleAnimation(GameObject go, float time)
        {
        }
    }
}
