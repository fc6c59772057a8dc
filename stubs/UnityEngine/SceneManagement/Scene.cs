// Stand-in for UnityEngine.SceneManagement.Scene: a handle to a loaded scene and its root objects.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal readonly SceneData m_Data;

        internal Scene(SceneData data)
        {
            m_Data = data;
        }

        public string name => m_Data?.m_Name;

        /// <summary>
        /// Empty array for an unset scene; Unity throws for a scene that is not loaded.
        /// </summary>
        public GameObject[] GetRootGameObjects() => m_Data?.m_Roots.ToArray() ?? new GameObject[0];

        public static bool operator ==(Scene lhs, Scene rhs) => lhs.m_Data == rhs.m_Data;

        public static bool operator !=(Scene lhs, Scene rhs) => lhs.m_Data != rhs.m_Data;

        public override bool Equals(object other) => other is Scene scene && scene.m_Data == m_Data;

        public override int GetHashCode() => m_Data?.m_Handle ?? 0;
    }
}
