// Stand-in for BehaviorDesigner.Runtime.Behavior: loads a tree of tasks with its shared variables and runs it through the BehaviorManager.
using System;
using System.Collections.Generic;
using System.Reflection;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public abstract class Behavior : MonoBehaviour
    {
        public delegate void BehaviorHandler(Behavior behavior);

        private struct Binding
        {
            public Task Task;
            public FieldInfo Field;
            public string Name;
        }

        private static readonly Dictionary<Type, List<FieldInfo>> s_SharedFields = new Dictionary<Type, List<FieldInfo>>();

        [SerializeField] private bool startWhenEnabled = true;
        [SerializeField] private bool restartWhenComplete;
        [SerializeField] private bool asynchronousLoad;
        [SerializeField] private ExternalBehavior externalBehavior;
        [SerializeField] private BehaviorSource mBehaviorSource = new BehaviorSource();

        private List<SharedVariable> m_Variables;
        private Task m_Root;
        private readonly List<Task> m_Tasks = new List<Task>();
        private readonly List<Binding> m_Bindings = new List<Binding>();
        private readonly Dictionary<string, Delegate> m_Events = new Dictionary<string, Delegate>();
        private bool m_Running;
        private bool m_HasStarted;

        public event BehaviorHandler OnBehaviorLoad;

        /// <summary>
        /// This stub only stores the flag: Load always builds the tree at once on the calling
        /// thread. The real Behavior loads the tree on a separate thread when this flag is set.
        /// </summary>
        public bool AsynchronousLoad
        {
            get => asynchronousLoad;
            set => asynchronousLoad = value;
        }

        public ExternalBehavior ExternalBehavior
        {
            get => externalBehavior;
            set
            {
                DisableBehavior();
                externalBehavior = value;
                m_Variables = null;
                m_Root = null;
                m_Tasks.Clear();
                m_Bindings.Clear();
            }
        }

        public SharedVariable GetVariable(string name)
        {
            foreach (SharedVariable variable in Variables)
            {
                if (variable.Name == name)
                {
                    return variable;
                }
            }
            return null;
        }

        public void SetVariable(string name, SharedVariable item)
        {
            if (item == null)
            {
                return;
            }
            item.Name = name;
            List<SharedVariable> variables = Variables;
            int index = variables.FindIndex(v => v.Name == name);
            if (index >= 0)
            {
                variables[index] = item;
            }
            else
            {
                variables.Add(item);
            }
            foreach (Binding binding in m_Bindings)
            {
                if (binding.Name == name && binding.Field.FieldType.IsInstanceOfType(item))
                {
                    binding.Field.SetValue(binding.Task, item);
                }
            }
        }

        public void SetVariableValue(string name, object value)
        {
            GetVariable(name)?.SetValue(value);
        }

        public List<SharedVariable> GetAllVariables()
        {
            return Variables;
        }

        public void EnableBehavior()
        {
            if (m_Running)
            {
                return;
            }
            if (m_Root == null)
            {
                Load();
                if (m_Root == null)
                {
                    return;
                }
            }
            m_Running = true;
            BehaviorManager.Get().Add(this);
        }

        public void DisableBehavior()
        {
            if (!m_Running)
            {
                return;
            }
            m_Running = false;
            m_Root.Stop();
            if (BehaviorManager.instance != null)
            {
                BehaviorManager.instance.Remove(this);
            }
        }

        public void SendEvent(string name)
        {
            if (m_Events.TryGetValue(name, out Delegate handler))
            {
                (handler as System.Action)?.Invoke();
            }
        }

        public void SendEvent<T>(string name, T arg1)
        {
            if (m_Events.TryGetValue(name, out Delegate handler))
            {
                (handler as Action<object>)?.Invoke(arg1);
            }
        }

        internal void RegisterEvent(string name, Delegate handler)
        {
            m_Events[name] = handler;
        }

        internal void Tick(int tick)
        {
            if (!m_Running || m_Root.m_LastTick == tick)
            {
                return;
            }
            // With restartWhenComplete set, a finished tree here is neither stopped nor reset; it
            // is just left with the manager. The real Behavior restarts the tree instead.
            if (m_Root.Run(tick) == TaskStatus.Running || restartWhenComplete)
            {
                return;
            }
            m_Running = false;
            BehaviorManager.Get().Remove(this);
            foreach (Task task in m_Tasks)
            {
                task.OnBehaviorComplete();
            }
        }

        private BehaviorSource Source => externalBehavior != null ? externalBehavior.m_Source : mBehaviorSource;

        private List<SharedVariable> Variables
        {
            get
            {
                if (m_Variables == null)
                {
                    m_Variables = new List<SharedVariable>();
                    foreach (SharedVariable variable in Source.m_Variables)
                    {
                        m_Variables.Add(variable.Clone());
                    }
                }
                return m_Variables;
            }
        }

        private void Load()
        {
            if (Source.m_RootTask == null)
            {
                return;
            }
            OnBehaviorLoad?.Invoke(this);
            m_Root = Clone(Source.m_RootTask);
            foreach (Task task in m_Tasks)
            {
                task.OnAwake();
            }
        }

        private Task Clone(Task source)
        {
            Task task = source.CloneFor(this);
            foreach (FieldInfo field in SharedFields(task.GetType()))
            {
                var local = (SharedVariable)field.GetValue(task);
                if (local != null && local.IsShared && !string.IsNullOrEmpty(local.Name))
                {
                    m_Bindings.Add(new Binding { Task = task, Field = field, Name = local.Name });
                    SharedVariable shared = GetVariable(local.Name);
                    if (shared != null && field.FieldType.IsInstanceOfType(shared))
                    {
                        field.SetValue(task, shared);
                        continue;
                    }
                }
                if (local != null)
                {
                    field.SetValue(task, local.Clone());
                }
                else if (!field.FieldType.IsAbstract)
                {
                    field.SetValue(task, Activator.CreateInstance(field.FieldType));
                }
            }
            m_Tasks.Add(task);
            if (task is ParentTask parent)
            {
                var children = new List<Task>();
                foreach (Task child in parent.m_Children)
                {
                    children.Add(Clone(child));
                }
                parent.m_Children = children;
            }
            return task;
        }

        private static List<FieldInfo> SharedFields(Type type)
        {
            if (s_SharedFields.TryGetValue(type, out List<FieldInfo> fields))
            {
                return fields;
            }
            fields = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != typeof(Task); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(flags))
                {
                    if (typeof(SharedVariable).IsAssignableFrom(field.FieldType))
                    {
                        fields.Add(field);
                    }
                }
            }
            s_SharedFields[type] = fields;
            return fields;
        }

        private void Start()
        {
            m_HasStarted = true;
            if (startWhenEnabled)
            {
                EnableBehavior();
            }
        }

        private void OnEnable()
        {
            if (m_HasStarted && startWhenEnabled)
            {
                EnableBehavior();
            }
        }

        private void OnDisable()
        {
            // This stub always stops the tree. The real Behavior can pause it instead when its
            // pause-when-disabled option is on, and this stub has no such option.
            DisableBehavior();
        }
    }
}
