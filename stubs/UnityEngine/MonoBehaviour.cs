// Stand-in for UnityEngine.MonoBehaviour: a scripted component whose messages and coroutines the player loop runs.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_EnableCalled;

        public Coroutine StartCoroutine(IEnumerator routine) => ScriptRunner.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            MethodInfo method = null;
            for (System.Type t = GetType(); method == null && t != null; t = t.BaseType)
            {
                method = t.GetMethod(methodName, flags);
            }
            if (method == null)
            {
                Debug.LogError($"Coroutine '{methodName}' couldn't be started!");
                return null;
            }
            object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
            return ScriptRunner.StartCoroutine(this, (IEnumerator)method.Invoke(this, args), methodName);
        }

        public void StopCoroutine(Coroutine routine) => ScriptRunner.StopCoroutines(this, routine);

        public void StopCoroutine(IEnumerator routine) => ScriptRunner.StopCoroutines(this, routine);

        public void StopAllCoroutines() => ScriptRunner.StopCoroutines(this, null);

        public void Invoke(string methodName, float time) => ScriptRunner.Invoke(this, methodName, time);
    }
}
