// Part of the stand-in for UnityEngine.SceneManagement: what a loaded scene holds (its root objects, in order).
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        internal readonly int m_Handle;
        internal readonly string m_Name;
        internal readonly List<GameObject> m_Roots = new List<GameObject>();

        internal SceneData(int handle, string name)
        {
            m_Handle = handle;
            m_Name = name;
        }
    }
}
