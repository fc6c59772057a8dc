/*
 * Supplies a fixed TestBEnum to graph nodes: GetValue returns the serialized field and ignores the
 * processor. GetIntValue gives IEnum callers the enum's numeric value.
 */
using UnityEngine;
using Engine.NGraph.Runtime.Nodes.Base;

namespace Engine.NGraph.Runtime.Generated
{
    public class NEngineNGraphRuntimeNodesBaseTestBEnumConstEnumParam : NConstGeneratedParam<TestBEnum>, IEnum
    {
        [SerializeField] private TestBEnum m_value;

        public override TestBEnum GetValue(NProcessor processor)
        {
            return m_value;
        }

        public int GetIntValue(NProcessor processor)
        {
            return (int)GetValue(processor);
        }
    }
}
