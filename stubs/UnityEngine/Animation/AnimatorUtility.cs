// Stand-in for UnityEngine.AnimatorUtility: transform-hierarchy optimisation; nothing changes here.
namespace UnityEngine
{
    public static class AnimatorUtility
    {
    }
}
