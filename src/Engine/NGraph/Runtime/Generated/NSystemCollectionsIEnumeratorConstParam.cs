/*
 * Supplies a fixed IEnumerator stored on the node. GetValue ignores the processor and returns the
 * field as stored.
 */
namespace Engine.NGraph.Runtime.Generated
{
    public class NSystemCollectionsIEnumeratorConstParam : NConstGeneratedParam<System.Collections.IEnumerator>
    {
        [UnityEngine.SerializeField] private System.Collections.IEnumerator m_value;

        public override System.Collections.IEnumerator GetValue(NProcessor processor)
        {
            return m_value;
        }
    }
}
