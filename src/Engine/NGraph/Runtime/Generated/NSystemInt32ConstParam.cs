/*
 * Supplies a fixed int stored on the node; GetValue ignores the processor.
 */
namespace Engine.NGraph.Runtime.Generated
{
    public class NSystemInt32ConstParam : NConstGeneratedParam<int>
    {
        [UnityEngine.SerializeField] private int m_value;

        public override int GetValue(NProcessor processor)
        {
            return m_value;
        }
    }
}
