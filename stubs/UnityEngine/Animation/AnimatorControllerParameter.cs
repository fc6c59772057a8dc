// Stand-in for UnityEngine.AnimatorControllerParameter: one animator parameter's id and type.
namespace UnityEngine
{
    public sealed class AnimatorControllerParameter
    {
        public int nameHash { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }
}
