// Stand-in for BehaviorDesigner.Runtime.Tasks.ParentTask: a task that runs its children, one after another.
using System.Collections.Generic;

namespace BehaviorDesigner.Runtime.Tasks
{
    public abstract class ParentTask : Task
    {
        internal List<Task> m_Children = new List<Task>();
        internal int m_ChildIndex;
        internal TaskStatus m_LastChildStatus;
        private Task m_RunningChild;

        public virtual bool CanExecute()
        {
            return true;
        }

        public virtual void OnChildExecuted(TaskStatus childStatus)
        {
        }

        internal virtual TaskStatus Finish(TaskStatus lastChildStatus)
        {
            return lastChildStatus == TaskStatus.Inactive ? TaskStatus.Failure : lastChildStatus;
        }

        internal override TaskStatus Execute(int tick)
        {
            while (true)
            {
                if (m_RunningChild == null)
                {
                    if (m_Children.Count == 0 || !CanExecute())
                    {
                        break;
                    }
                    // This stub picks children in turn by a counter that wraps round past the last
                    // child. The real ParentTask leaves that choice to each parent through its
                    // CurrentChildIndex override, which this stub lacks.
                    Task next = m_Children[m_ChildIndex % m_Children.Count];
                    if (next.m_LastTick == tick)
                    {
                        return TaskStatus.Running;
                    }
                    m_RunningChild = next;
                }
                TaskStatus status = m_RunningChild.Run(tick);
                if (status == TaskStatus.Running)
                {
                    return status;
                }
                m_RunningChild = null;
                m_LastChildStatus = status;
                m_ChildIndex++;
                OnChildExecuted(status);
            }
            return Finish(m_LastChildStatus);
        }

        internal override void Stop()
        {
            m_RunningChild?.Stop();
            m_RunningChild = null;
            base.Stop();
            m_ChildIndex = 0;
            m_LastChildStatus = TaskStatus.Inactive;
        }
    }
}
