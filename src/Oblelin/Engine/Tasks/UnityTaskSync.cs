using System.Threading;
using System.Threading.Tasks;

namespace Oblelin.Engine.Tasks
{
    public class UnityTaskSync
    {
        public static TaskScheduler UnityTaskScheduler { get; }
        public static int UnityThreadId { get; }
        public static SynchronizationContext UnitySynchronizationContext { get; }

        /// <summary>
        /// Captures the scheduler, thread id and context of whichever thread first touches this
        /// class, so its first use must happen on the Unity main thread.
        /// </summary>
        static UnityTaskSync()
        {
            // get the task scheduler for the Unity main thread
            UnityTaskScheduler = TaskScheduler.FromCurrentSynchronizationContext();

            // save the thread ID for the Unity main thread
            UnityThreadId = Thread.CurrentThread.ManagedThreadId;

            // save the SynchronizationContext for use later (possibly worker threads)
            UnitySynchronizationContext = SynchronizationContext.Current;
        }
    }
}
