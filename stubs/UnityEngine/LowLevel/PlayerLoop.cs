// Stand-in for UnityEngine.LowLevel.PlayerLoop: the tree of systems the player loop runs each frame.
namespace UnityEngine.LowLevel
{
    public static class PlayerLoop
    {
    }
}
