// Stand-in for BehaviorDesigner.Runtime.Tasks.Task: a node of a behaviour tree, with the life cycle its tree drives.
using System.Collections;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public abstract class Task
    {
        protected GameObject gameObject;
        protected Transform transform;

        internal Behavior m_Owner;
        internal bool m_Running;
        internal int m_LastTick = -1;

        public virtual void OnAwake()
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }

        public virtual void OnEnd()
        {
        }

        public virtual void OnPause(bool paused)
        {
        }

        public virtual void OnConditionalAbort()
        {
        }

        public virtual void OnBehaviorComplete()
        {
        }

        public virtual void OnReset()
        {
        }

        public virtual void OnDrawGizmos()
        {
        }

        protected T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        protected GameObject GetDefaultGameObject(GameObject go)
        {
            return go == null ? gameObject : go;
        }

        protected Coroutine StartCoroutine(IEnumerator routine)
        {
            return m_Owner.StartCoroutine(routine);
        }

        protected void StopCoroutine(Coroutine routine)
        {
            m_Owner.StopCoroutine(routine);
        }

        internal Task CloneFor(Behavior owner)
        {
            var task = (Task)MemberwiseClone();
            task.m_Owner = owner;
            task.gameObject = owner.gameObject;
            task.transform = owner.transform;
            return task;
        }

        internal virtual TaskStatus Execute(int tick)
        {
            return OnUpdate();
        }

        internal TaskStatus Run(int tick)
        {
            m_LastTick = tick;
            if (!m_Running)
            {
                m_Running = true;
                OnStart();
            }
            TaskStatus status = Execute(tick);
            if (status != TaskStatus.Running)
            {
                Stop();
            }
            return status;
        }

        internal virtual void Stop()
        {
            if (m_Running)
            {
                m_Running = false;
                OnEnd();
            }
        }
    }
}
