// Stand-in for UnityEngine.AnimatorControllerParameter: one animator parameter's id and type.
namespace UnityEngine
{
    public sealed class AnimatorControllerParameter
    {
        public string name { get; set; }
        public int nameHash { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }
}
