// Stand-in for Wwise's AkCallbackManager: the type of the callback a posted event reports to.
public static class AkCallbackManager
{
    public delegate void EventCallback(object in_cookie, AkCallbackType in_type, object in_info);
}
