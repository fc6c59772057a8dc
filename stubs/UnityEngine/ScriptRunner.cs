// Part of the stand-in player loop: MonoBehaviour and ScriptableObject messages, coroutines and delayed destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class ScriptRunner
    {
        private sealed class ScriptInfo
        {
            public readonly MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy;
            public readonly MethodInfo OnApplicationQuit, OnTransformParentChanged, OnTransformChildrenChanged;
            public readonly int Order;

            public ScriptInfo(Type type)
            {
                Awake = FindMessage(type, nameof(Awake));
                OnEnable = FindMessage(type, nameof(OnEnable));
                Start = FindMessage(type, nameof(Start));
                Update = FindMessage(type, nameof(Update));
                LateUpdate = FindMessage(type, nameof(LateUpdate));
                FixedUpdate = FindMessage(type, nameof(FixedUpdate));
                OnDisable = FindMessage(type, nameof(OnDisable));
                OnDestroy = FindMessage(type, nameof(OnDestroy));
                OnApplicationQuit = FindMessage(type, nameof(OnApplicationQuit));
                OnTransformParentChanged = FindMessage(type, nameof(OnTransformParentChanged));
                OnTransformChildrenChanged = FindMessage(type, nameof(OnTransformChildrenChanged));
                var order = (DefaultExecutionOrder)Attribute.GetCustomAttribute(type, typeof(DefaultExecutionOrder), true);
                Order = order?.order ?? 0;
            }
        }

        internal enum Phase
        {
            FixedUpdate,
            Update,
            EndOfFrame
        }

        private static readonly Dictionary<Type, ScriptInfo> s_Infos = new Dictionary<Type, ScriptInfo>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();
        private static readonly List<MonoBehaviour> s_Scripts = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<(Object target, float time)> s_PendingDestroy = new List<(Object, float)>();
        private static readonly List<(MonoBehaviour owner, string method, float time)> s_Invokes = new List<(MonoBehaviour, string, float)>();

        private static ScriptInfo Info(Type type)
        {
            if (s_Infos.TryGetValue(type, out ScriptInfo info))
            {
                return info;
            }
            return s_Infos[type] = new ScriptInfo(type);
        }

        private static MethodInfo FindMessage(Type type, string name, params Type[] parameters)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != null; t = t.BaseType)
            {
                MethodInfo method = t.GetMethod(name, flags, null, parameters, null);
                if (method != null)
                {
                    return method;
                }
            }
            return null;
        }

        // A trigger message (OnTriggerEnter(Collider) and the like) to every script of the object, enabled or not, as Unity sends them.
        internal static void SendTriggerMessage(GameObject go, string name, Collider other)
        {
            foreach (Component component in go.m_Components.ToArray())
            {
                if (component is MonoBehaviour behaviour && behaviour.m_Awoken && !behaviour.m_Destroyed)
                {
                    Type type = behaviour.GetType();
                    if (!s_Messages.TryGetValue((type, name), out MethodInfo method))
                    {
                        method = s_Messages[(type, name)] = FindMessage(type, name, typeof(Collider));
                    }
                    Send(behaviour, method, other);
                }
            }
        }

        private static object Send(Object target, MethodInfo method, params object[] arguments)
        {
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, arguments.Length == 0 ? null : arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException, target);
                return null;
            }
        }

        internal static void AwakeAndEnable(ScriptableObject target)
        {
            ScriptInfo info = Info(target.GetType());
            Send(target, info.Awake);
            target.m_EnableCalled = true;
            Send(target, info.OnEnable);
        }

        internal static void AwakeAndEnable(MonoBehaviour behaviour)
        {
            ScriptInfo info = Info(behaviour.GetType());
            if (!behaviour.m_Awoken)
            {
                behaviour.m_Awoken = true;
                int index = s_Scripts.Count;
                while (index > 0 && Info(s_Scripts[index - 1].GetType()).Order > info.Order)
                {
                    index--;
                }
                s_Scripts.Insert(index, behaviour);
                Send(behaviour, info.Awake);
            }
            if (!behaviour.m_Disabled && !behaviour.m_EnableCalled && !behaviour.m_Destroyed && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.m_EnableCalled = true;
                Send(behaviour, info.OnEnable);
            }
        }

        private static void Disable(MonoBehaviour behaviour)
        {
            if (behaviour.m_EnableCalled)
            {
                behaviour.m_EnableCalled = false;
                Send(behaviour, Info(behaviour.GetType()).OnDisable);
            }
        }

        internal static void OnEnabledChanged(MonoBehaviour behaviour)
        {
            if (behaviour.m_Disabled)
            {
                Disable(behaviour);
            }
            else if (behaviour.gameObject.activeInHierarchy)
            {
                AwakeAndEnable(behaviour);
            }
        }

        internal static void OnActiveChanged(GameObject go, bool wasActive)
        {
            bool active = go.activeInHierarchy;
            if (active && !wasActive)
            {
                Activate(go);
            }
            else if (!active && wasActive)
            {
                Deactivate(go);
            }
        }

        private static void Activate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour behaviour && !c.m_Destroyed && go.activeInHierarchy)
                {
                    AwakeAndEnable(behaviour);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf && child.gameObject.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour behaviour)
                {
                    StopCoroutines(behaviour, null);
                    Disable(behaviour);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        internal static void OnParentChanged(Transform moved, Transform oldParent)
        {
            foreach (MonoBehaviour behaviour in moved.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (behaviour.m_Awoken)
                {
                    Send(behaviour, Info(behaviour.GetType()).OnTransformParentChanged);
                }
            }
            foreach (Transform parent in new[] { oldParent, moved.m_Parent })
            {
                if (parent is not null)
                {
                    foreach (MonoBehaviour behaviour in parent.GetComponents<MonoBehaviour>())
                    {
                        if (behaviour.m_Awoken)
                        {
                            Send(behaviour, Info(behaviour.GetType()).OnTransformChildrenChanged);
                        }
                    }
                }
            }
        }

        internal static void RunStarts()
        {
            foreach (MonoBehaviour behaviour in s_Scripts.ToArray())
            {
                EnsureStarted(behaviour);
            }
        }

        private static void EnsureStarted(MonoBehaviour behaviour)
        {
            if (!behaviour.m_Started && behaviour.m_EnableCalled)
            {
                behaviour.m_Started = true;
                if (Send(behaviour, Info(behaviour.GetType()).Start) is IEnumerator routine)
                {
                    StartCoroutine(behaviour, routine, null);
                }
            }
        }

        internal static void RunUpdate() => RunScripts(info => info.Update);

        internal static void RunLateUpdate() => RunScripts(info => info.LateUpdate);

        internal static void RunFixedUpdate() => RunScripts(info => info.FixedUpdate);

        private static void RunScripts(Func<ScriptInfo, MethodInfo> message)
        {
            foreach (MonoBehaviour behaviour in s_Scripts.ToArray())
            {
                MethodInfo method = message(Info(behaviour.GetType()));
                if (method != null && behaviour.m_EnableCalled)
                {
                    EnsureStarted(behaviour);
                    if (behaviour.m_EnableCalled)
                    {
                        Send(behaviour, method);
                    }
                }
            }
            s_Scripts.RemoveAll(b => b.m_Destroyed);
        }

        internal static void RunApplicationQuit()
        {
            foreach (MonoBehaviour behaviour in s_Scripts.ToArray())
            {
                if (!behaviour.m_Destroyed)
                {
                    Send(behaviour, Info(behaviour.GetType()).OnApplicationQuit);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new ArgumentNullException(nameof(routine));
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!", owner);
                return null;
            }
            var coroutine = new Coroutine(owner, routine, methodName);
            s_Coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, object which)
        {
            foreach (Coroutine c in s_Coroutines)
            {
                if (c.m_Owner == owner && (which == null || which == c || which == c.m_Root))
                {
                    c.m_Done = true;
                }
            }
        }

        private static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack[c.m_Stack.Count - 1];
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.m_Owner);
                    c.m_Done = true;
                    return;
                }
                if (c.m_Done)
                {
                    return;
                }
                if (!more)
                {
                    c.m_Stack.RemoveAt(c.m_Stack.Count - 1);
                    c.m_Done = c.m_Stack.Count == 0;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    c.m_Stack.Add(nested);
                    continue;
                }
                c.m_Wait = current;
                c.m_WaitFrame = Time.frameCount;
                c.m_ResumeTime = current is WaitForSeconds w ? Time.time + w.m_Seconds : 0f;
                return;
            }
        }

        private static bool IsReady(Coroutine c, Phase phase)
        {
            switch (c.m_Wait)
            {
                case WaitForFixedUpdate _:
                    return phase == Phase.FixedUpdate;
                case WaitForEndOfFrame _:
                    return phase == Phase.EndOfFrame;
                case Coroutine other:
                    return phase == Phase.Update && other.m_Done;
                case AsyncOperation operation:
                    return phase == Phase.Update && operation.isDone;
                case WaitForSeconds _:
                    return phase == Phase.Update && Time.time >= c.m_ResumeTime && Time.frameCount > c.m_WaitFrame;
                default:
                    return phase == Phase.Update && Time.frameCount > c.m_WaitFrame;
            }
        }

        internal static void Invoke(MonoBehaviour owner, string methodName, float time)
        {
            s_Invokes.Add((owner, methodName, Time.time + time));
        }

        private static void RunInvokes()
        {
            foreach ((MonoBehaviour owner, string method, float time) entry in s_Invokes.ToArray())
            {
                if (Object.IsAlive(entry.owner) && entry.time > Time.time)
                {
                    continue;
                }
                s_Invokes.Remove(entry);
                if (!Object.IsAlive(entry.owner))
                {
                    continue;
                }
                MethodInfo method = FindMessage(entry.owner.GetType(), entry.method);
                if (method == null)
                {
                    Debug.LogError($"Trying to Invoke method: {entry.owner.GetType().Name}.{entry.method} couldn't be called.", entry.owner);
                    continue;
                }
                Send(entry.owner, method);
            }
        }

        internal static void RunCoroutines(Phase phase)
        {
            if (phase == Phase.Update)
            {
                RunInvokes();
            }
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (!c.m_Done && IsReady(c, phase))
                {
                    c.m_Wait = null;
                    Step(c);
                }
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void DestroyLater(Object target, float delay)
        {
            if (!target.m_DestroyPending)
            {
                target.m_DestroyPending = true;
                s_PendingDestroy.Add((target, Time.time + delay));
            }
        }

        internal static void RunPendingDestroys()
        {
            foreach ((Object target, float time) in s_PendingDestroy.ToArray())
            {
                if (time <= Time.time)
                {
                    s_PendingDestroy.Remove((target, time));
                    DestroyNow(target);
                }
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (!Object.IsAlive(target))
            {
                return;
            }
            switch (target)
            {
                case GameObject go:
                    if (go.activeInHierarchy)
                    {
                        Deactivate(go);
                    }
                    DestroyHierarchy(go);
                    go.m_Transform.Detach();
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed; destroy its GameObject instead.", target);
                    break;
                case Component component:
                    if (component is MonoBehaviour behaviour)
                    {
                        StopCoroutines(behaviour, null);
                        Disable(behaviour);
                    }
                    DestroyComponent(component);
                    component.gameObject.m_Components.Remove(component);
                    break;
                case ScriptableObject asset:
                    if (asset.m_EnableCalled)
                    {
                        asset.m_EnableCalled = false;
                        Send(asset, Info(asset.GetType()).OnDisable);
                    }
                    Send(asset, Info(asset.GetType()).OnDestroy);
                    asset.m_Destroyed = true;
                    break;
                default:
                    target.m_Destroyed = true;
                    break;
            }
        }

        private static void DestroyHierarchy(GameObject go)
        {
            foreach (Component component in go.m_Components.ToArray())
            {
                DestroyComponent(component);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                DestroyHierarchy(child.gameObject);
            }
            go.m_Destroyed = true;
        }

        private static void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                StopCoroutines(behaviour, null);
                if (behaviour.m_Awoken)
                {
                    Send(behaviour, Info(behaviour.GetType()).OnDestroy);
                }
            }
            component.m_Destroyed = true;
        }
    }
}
