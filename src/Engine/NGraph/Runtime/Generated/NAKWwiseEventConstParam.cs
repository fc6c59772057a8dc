/*
 * Supplies a fixed, inspector-serialized Wwise event to the graph; GetValue ignores the processor
 * and returns the stored field.
 */
using UnityEngine;

namespace Engine.NGraph.Runtime.Generated
{
    public class NAKWwiseEventConstParam : NConstGeneratedParam<AK.Wwise.Event>
    {
        [SerializeField] private AK.Wwise.Event m_value;
        
        
        
        public override AK.Wwise.Event GetValue(NProcessor processor)
        {
            return m_value;
        }
    }
}
