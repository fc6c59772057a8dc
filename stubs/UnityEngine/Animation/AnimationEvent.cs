// Stand-in for UnityEngine.AnimationEvent: a call a clip makes at its time to the method of that name on the animator object's
// scripts, with the argument its parameter type takes.
namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        internal float m_Time;
        internal string m_FunctionName;
        internal string m_StringParameter;
        internal float m_FloatParameter;
        internal int m_IntParameter;

        public float time { get => m_Time; set => m_Time = value; }
        public string functionName { get => m_FunctionName; set => m_FunctionName = value; }
        public string stringParameter { get => m_StringParameter; set => m_StringParameter = value; }
        public float floatParameter { get => m_FloatParameter; set => m_FloatParameter = value; }
        public int intParameter { get => m_IntParameter; set => m_IntParameter = value; }
    }
}
