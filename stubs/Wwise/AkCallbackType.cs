// Stand-in for Wwise's AkCallbackType: the flags of the callbacks a posted event can ask for.
public enum AkCallbackType
{
    AK_EndOfEvent = 0x1
}
