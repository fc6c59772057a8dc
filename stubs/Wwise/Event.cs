// Stand-in for AK.Wwise.Event: an event field; posting and stopping go through AkSoundEngine, where no event plays.
using UnityEngine;

namespace AK.Wwise
{
    [System.Serializable]
    public class Event : BaseType
    {
        public uint Post(GameObject gameObject) => AkSoundEngine.PostEvent(Id, gameObject);

        public void Stop(GameObject gameObject, int transitionDuration = 0, AkCurveInterpolation curveInterpolation = AkCurveInterpolation.AkCurveInterpolation_Linear)
        {
        }
    }
}
