// Stand-in for UnityEngine.ScriptableObject: a data asset; Awake and OnEnable run when it is created, OnDisable and OnDestroy when destroyed.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal bool m_EnableCalled;

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type) => CreateInstance(type, null);

        internal static ScriptableObject CreateInstance(Type type, Action<ScriptableObject> fill)
        {
            var instance = (ScriptableObject)ObjectCloner.Construct(type);
            ObjectCloner.InitSerializedDefaults(instance);
            fill?.Invoke(instance);
            ScriptRunner.AwakeAndEnable(instance);
            return instance;
        }
    }
}
