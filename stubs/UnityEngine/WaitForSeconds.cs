// Stand-in for UnityEngine.WaitForSeconds: resumes a coroutine once this many seconds of scaled time have passed.
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }
}
