// Stand-in for UnityEngine.Events.UnityEvent: the persistent calls its shipped data lists (a public method of a target object, called
// with no argument, the event's own arguments or a fixed one, as the inspector wires them), then its runtime listeners, in the order
// they were added.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public enum PersistentListenerMode
    {
        EventDefined,
        Void,
        Object,
        Int,
        Float,
        String,
        Bool
    }

    /// <summary>
    /// Holds only the bool argument, unlike Unity's, which also caches an object, int, float and
    /// string argument.
    /// </summary>
    [Serializable]
    internal class ArgumentCache
    {
        [SerializeField]
        private bool m_BoolArgument;

        internal bool BoolArgument => m_BoolArgument;
    }

    [Serializable]
    internal class PersistentCall
    {
        // A reference into the prefab names a GameObject; the type names the component on it whose method is called.
        [SerializeField]
        private Object m_Target;

        [SerializeField]
        private string m_TargetAssemblyTypeName;

        [SerializeField]
        private string m_MethodName;

        [SerializeField]
        private PersistentListenerMode m_Mode;

        [SerializeField]
        private ArgumentCache m_Arguments;

        /// <summary>
        /// Only EventDefined, Void and Bool calls run; Object, Int, Float and String calls throw
        /// NotSupportedException here, where Unity passes the cached argument of that type.
        /// </summary>
        internal void Invoke(Type[] eventTypes, object[] eventArguments)
        {
            Object target = m_Target is GameObject go && m_TargetAssemblyTypeName != typeof(GameObject).FullName
                ? go.GetComponent(ShippedData.TypeOf(m_TargetAssemblyTypeName))
                : m_Target;
            if (target == null)
            {
                return;
            }
            (Type[] types, object[] arguments) = m_Mode switch
            {
                PersistentListenerMode.EventDefined => (eventTypes, eventArguments),
                PersistentListenerMode.Void => (Type.EmptyTypes, Array.Empty<object>()),
                PersistentListenerMode.Bool => (new[] { typeof(bool) }, new object[] { m_Arguments.BoolArgument }),
                _ => throw new NotSupportedException($"A persistent call in mode {m_Mode}")
            };
            MethodInfo method = target.GetType().GetMethod(m_MethodName, BindingFlags.Instance | BindingFlags.Public, null, types, null);
            if (method == null)
            {
                Debug.LogError($"{target.GetType()} has no public method {m_MethodName} for a persistent call in mode {m_Mode}");
                return;
            }
            try
            {
                method.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    [Serializable]
    internal class PersistentCallGroup
    {
        [SerializeField]
        private List<PersistentCall> m_Calls = new List<PersistentCall>();

        internal List<PersistentCall> Calls => m_Calls;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        private List<Delegate> m_Listeners = new List<Delegate>();

        [SerializeField]
        private PersistentCallGroup m_PersistentCalls = new PersistentCallGroup();

        private protected void Add(Delegate listener) => Listeners.Add(listener);

        private protected void Remove(Delegate listener) => Listeners.Remove(listener);

        private protected Delegate[] Snapshot() => Listeners.ToArray();

        private protected void InvokePersistentCalls(params object[] arguments)
        {
            Type type = GetType();
            while (type.BaseType != typeof(UnityEventBase))
            {
                type = type.BaseType;
            }
            foreach (PersistentCall call in m_PersistentCalls.Calls.ToArray())
            {
                call.Invoke(type.IsGenericType ? type.GetGenericArguments() : Type.EmptyTypes, arguments);
            }
        }

        private List<Delegate> Listeners => m_Listeners ?? (m_Listeners = new List<Delegate>());

        public void RemoveAllListeners() => Listeners.Clear();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);

        public void RemoveListener(UnityAction call) => Remove(call);

        public void Invoke()
        {
            InvokePersistentCalls();
            foreach (Delegate call in Snapshot())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);

        public void RemoveListener(UnityAction<T0> call) => Remove(call);

        public void Invoke(T0 arg0)
        {
            InvokePersistentCalls(arg0);
            foreach (Delegate call in Snapshot())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);

        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);

        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokePersistentCalls(arg0, arg1);
            foreach (Delegate call in Snapshot())
            {
                ((UnityAction<T0, T1>)call)(arg0, arg1);
            }
        }
    }
}
