using System.Collections;
using UnityEngine;

namespace Oblelin.Game
{
    /// <summary>
    /// Runs coroutines on a hidden object that lives across scene loads, so they keep running when
    /// the object that started them is disabled.
    /// </summary>
    public static class CoroutineManager
    {
        private class Runner : MonoBehaviour
        {
        }

        private static Runner m_runner;

        public static Coroutine Start(IEnumerator routine)
        {
            if (m_runner == null)
            {
                var host = new GameObject(nameof(CoroutineManager));
                host.hideFlags = HideFlags.HideInHierarchy;
                Object.DontDestroyOnLoad(host);
                m_runner = host.AddComponent<Runner>();
            }

            return m_runner.StartCoroutine(routine);
        }
    }
}
