// Stand-in for Unity.Jobs.JobHandle: jobs run inline when scheduled, so a handle is always complete.
using Unity.Collections;

namespace Unity.Jobs
{
    public struct JobHandle
    {
        public bool IsCompleted => true;

        public void Complete()
        {
        }

        public static void CompleteAll(NativeArray<JobHandle> jobs)
        {
        }

        public static JobHandle CombineDependencies(JobHandle job0, JobHandle job1)
        {
            return default;
        }
    }
}
