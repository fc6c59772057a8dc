/*
 * Invokes a parameter that is accepted only if it implements IVoid. The int returned by GetValue
 * is discarded, and the node continues through Complete in the same Run.
 */
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Base
{
    [NNode("Invoke VOID", "Method", "#4d8dc6", false, false, false)]
    public class NVoidParamNode : NBaseParamNode<NGeneratedParam<int>>
    {
        [SerializeField, Output(Name = "Complete"), HideInInspector]
        NOutput m_output = new NOutput();

        public NOutput Output => m_output;

        protected override bool ValidParam(NParam param)
        {
            return base.ValidParam(param) && param is IVoid;
        }

        internal override NResult Run(NProcessor processor)
        {
            Param.GetValue(processor);

            return NResult.COMPLETE.SetOutput(Output);
        }
    }
}
