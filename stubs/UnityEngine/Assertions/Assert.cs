// Stand-in for UnityEngine.Assertions.Assert: a failed assertion logs an error; like a player build, calls compile only with UNITY_ASSERTIONS.
using System.Diagnostics;

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        [Conditional("UNITY_ASSERTIONS")]
        public static void IsTrue(bool condition, string message = null) => Check(condition, "Value was False", message);

        [Conditional("UNITY_ASSERTIONS")]
        public static void IsFalse(bool condition, string message = null) => Check(!condition, "Value was True", message);

        [Conditional("UNITY_ASSERTIONS")]
        public static void IsNotNull(object value, string message = null) => Check(value is Object o ? (bool)o : value != null, "Value was Null", message);

        private static void Check(bool passed, string failure, string message)
        {
            if (!passed)
            {
                // Failures go to LogError here, while Unity uses LogAssertion or throws when
                // raiseExceptions is set.
                Debug.LogError($"Assertion failed. {failure}" + (message == null ? string.Empty : $"\n{message}"));
            }
        }
    }
}
