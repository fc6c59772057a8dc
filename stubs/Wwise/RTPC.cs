// Stand-in for AK.Wwise.RTPC: a game parameter field; its global value is kept by AkSoundEngine.
namespace AK.Wwise
{
    [System.Serializable]
    public class RTPC : BaseType
    {
        public void SetGlobalValue(float value)
        {
            if (IsValid())
            {
                AkSoundEngine.SetRTPCValue(ObjectReference.ObjectName, value);
            }
        }
    }
}
