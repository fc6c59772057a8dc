// Stand-in for UnityEngine.SceneManagement.Scene: a handle to a loaded scene and its root objects.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal readonly SceneData m_Data;

        internal Scene(SceneData data)
        {
            m_Data = data;
        }

        public int handle => m_Data?.m_Handle ?? 0;

        public string name => m_Data?.m_Name;

        public bool isLoaded => m_Data != null && m_Data.m_Loaded;

        public bool IsValid() => m_Data != null;

        public int rootCount => m_Data?.m_Roots.Count ?? 0;

        public GameObject[] GetRootGameObjects() => m_Data?.m_Roots.ToArray() ?? new GameObject[0];

        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            if (m_Data != null)
            {
                rootGameObjects.AddRange(m_Data.m_Roots);
            }
        }

        public static bool operator ==(Scene lhs, Scene rhs) => lhs.m_Data == rhs.m_Data;

        public static bool operator !=(Scene lhs, Scene rhs) => lhs.m_Data != rhs.m_Data;

        public override bool Equals(object other) => other is Scene scene && scene.m_Data == m_Data;

        public override int GetHashCode() => handle;
    }
}
