// Stand-in for Unity.Entities.InternalCompilerInterface: hooks the Entities code generator's output calls.
namespace Unity.Entities
{
    public static class InternalCompilerInterface
    {
        public unsafe delegate void JobChunkRunWithoutJobSystemDelegate(EntityQuery query, void* jobPtr);

        /// <summary>
        /// Returns the delegate unchanged, while Unity compiles it with Burst.
        /// </summary>
        public static JobChunkRunWithoutJobSystemDelegate BurstCompile(JobChunkRunWithoutJobSystemDelegate function)
        {
            return function;
        }
    }

    public static class LambdaForEachDescriptionConstructionMethods
    {
        public static void ThrowCodeGenInvalidMethodCalledException()
        {
            throw new System.InvalidOperationException("This method should have been replaced by the Entities code generator.");
        }
    }
}
