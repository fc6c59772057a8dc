// Stand-in for UnityEngine.AnimatorControllerParameter: one animator parameter's name, id and type.
namespace UnityEngine
{
    public sealed class AnimatorControllerParameter
    {
        internal string m_Name;
        internal AnimatorControllerParameterType m_Type = AnimatorControllerParameterType.Bool;

        public string name { get => m_Name; set => m_Name = value; }
        public int nameHash { get; set; }
        public AnimatorControllerParameterType type { get => m_Type; set => m_Type = value; }
    }
}
