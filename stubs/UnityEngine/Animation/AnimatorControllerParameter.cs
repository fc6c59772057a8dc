// Stand-in for UnityEngine.AnimatorControllerParameter: one animator parameter's name, id, type and default value.
namespace UnityEngine
{
    public sealed class AnimatorControllerParameter
    {
        internal string m_Name;
        internal AnimatorControllerParameterType m_Type = AnimatorControllerParameterType.Bool;
        internal float m_DefaultFloat;
        internal int m_DefaultInt;
        internal bool m_DefaultBool;

        public string name { get => m_Name; set => m_Name = value; }
        public int nameHash { get; set; }
        public AnimatorControllerParameterType type { get => m_Type; set => m_Type = value; }
        public float defaultFloat => m_DefaultFloat;
        public int defaultInt => m_DefaultInt;
        public bool defaultBool => m_DefaultBool;

        internal float DefaultValue => m_Type == AnimatorControllerParameterType.Float ? m_DefaultFloat
            : m_Type == AnimatorControllerParameterType.Int ? m_DefaultInt
            : m_DefaultBool ? 1f : 0f;
    }
}
