/*
 * Provides IAnimationProcess values that collect animation tasks so a caller can await them as one
 * Task. Create returns a list-backed collector, while None discards every task and reports
 * completion at once.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Oblelin.Engine.UI
{
    public static class AnimationFactory
    {
        public static IAnimationProcess Create() => DispatchProcess.Create();

        /// <summary>
        /// IgnoreProcess holds no state, so a single boxed instance serves every caller.
        /// </summary>
        private static IAnimationProcess m_none = default(IgnoreProcess);
        public static IAnimationProcess None => m_none;

        private struct IgnoreProcess : IAnimationProcess
        {
            public void Add(Task task)
            {
            }

            public Task Wait()
            {
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Returned through the interface, so it is boxed; the list reference is shared by that
        /// boxed value.
        /// </summary>
        private struct DispatchProcess : IAnimationProcess
        {
            private List<Task> m_tasks;

            public static DispatchProcess Create()
            {
                return new DispatchProcess
                {
                    m_tasks = new List<Task>(20)
                };
            }

            public void Add(Task task)
            {
                m_tasks.Add(task);
            }

            public Task Wait()
            {
                // Avoids allocating a WhenAll task for zero or one task; with three tasks the
                // result completes once all three have.
                switch (m_tasks.Count)
                {
                    case 0:
                        return Task.CompletedTask;
                    case 1:
                        return m_tasks[0];
                    default:
                        return Task.WhenAll(m_tasks);
                }
            }
        }
    }
}
