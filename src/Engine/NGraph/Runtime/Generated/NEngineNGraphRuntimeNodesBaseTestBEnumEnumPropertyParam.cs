/*
 * Reads a TestBEnum member from a graph target. GetValue picks a delegate by TypeData.Index and
 * then by PropertyData.Index, and invokes it with the processor.
 */
using Engine.NGraph.Runtime.Nodes.Base;

namespace Engine.NGraph.Runtime.Generated
{
    public class NEngineNGraphRuntimeNodesBaseTestBEnumEnumPropertyParam : NPropertyGeneratedParam<TestBEnum>, IEnum
    {
        public override TestBEnum GetValue(NProcessor processor)
        {
            return m_funcMap[TypeData.Index][PropertyData.Index](processor);
        }

        public int GetIntValue(NProcessor processor)
        {
            return (int)GetValue(processor);
        }

        #region Property Map

        /// <summary>
        /// The map has no entries, so every GetValue call reaches the indexer and throws
        /// KeyNotFoundException.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<long, System.Collections.Generic.Dictionary<long, System.Func<NProcessor, TestBEnum>>> m_funcMap = new System.Collections.Generic.Dictionary<long, System.Collections.Generic.Dictionary<long, System.Func<NProcessor, TestBEnum>>>
        {
        };

        #endregion
    }
}
