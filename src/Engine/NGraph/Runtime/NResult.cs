/*
 * Value returned by a node run: a state and an optional output to follow next.
 */
namespace Engine.NGraph.Runtime
{
    internal struct NResult
    {
        public NOutput Output { get; private set; }
        public NState State { get; private set; }
        
        /// <summary>
        /// The default struct: no output, and the state holds NState's zero value.
        /// </summary>
        public static NResult EMPTY => new NResult();
        public static NResult COMPLETE => new NResult(NState.COMPLETE);
        public static NResult RUNNING => new NResult(NState.RUNNING);
        public static NResult RESET => new NResult(NState.RESET);
        public static NResult BREAK => new NResult(NState.BREAK);

        private NResult(NState state)
        {
            Output = null;
            State = state;
        }
        
        /// <summary>
        /// NResult is a struct, so the setters change this copy and return it; for example,
        /// NResult.COMPLETE.SetOutput(o) yields a COMPLETE result with output o.
        /// </summary>
        public NResult SetState(NState state)
        {
            State = state;
            return this;
        }

        public NResult SetOutput(NOutput output)
        {
            Output = output;
            return this;
        }
    }
}
