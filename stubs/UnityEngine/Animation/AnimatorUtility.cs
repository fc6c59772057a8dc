// Stand-in for UnityEngine.AnimatorUtility: transform-hierarchy optimisation; the hierarchy is left as it is.
namespace UnityEngine
{
    public static class AnimatorUtility
    {
        public static void OptimizeTransformHierarchy(GameObject go, string[] exposedTransforms)
        {
        }

        public static void DeoptimizeTransformHierarchy(GameObject go)
        {
        }
    }
}
