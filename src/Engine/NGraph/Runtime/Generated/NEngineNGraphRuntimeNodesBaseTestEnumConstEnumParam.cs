/*
 * Supplies a fixed TestEnum to graph nodes: GetValue returns the serialized field and ignores the
 * processor. GetIntValue gives IEnum callers the enum's numeric value.
 */
using UnityEngine;
using Engine.NGraph.Runtime.Nodes.Base;

namespace Engine.NGraph.Runtime.Generated
{
    public class NEngineNGraphRuntimeNodesBaseTestEnumConstEnumParam : NConstGeneratedParam<TestEnum>, IEnum
    {
        [SerializeField] private TestEnum m_value;

        public override TestEnum GetValue(NProcessor processor)
        {
            return m_value;
        }

        public int GetIntValue(NProcessor processor)
        {
            return (int)GetValue(processor);
        }
    }
}
