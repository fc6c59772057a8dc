// Stand-in for UnityEngine.Playables' enums: PlayState, DirectorUpdateMode, DirectorWrapMode.
namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused,
        Playing
    }

    public enum DirectorUpdateMode
    {
        DSPClock,
        GameTime,
        UnscaledGameTime,
        Manual
    }

    public enum DirectorWrapMode
    {
        Hold,
        Loop,
        None
    }
}
