/*
 * Serves as the base for nodes that write a graph parameter's value into an animator parameter
 * described by a serialized W. Subclasses read Param, write it through AnimParam.ParamHash on the
 * Animator from GetAnimator, and complete through Complete. ValidAnimParam accepts only instances
 * of W, and OnAnimParamChange is an empty hook for subclasses to override.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Animator
{
    public abstract class NSetAnimValueNode<T, W> : NBaseParamNode<T> where T : NParam, IGenerateParam where W : NAnimParam
    {
        [SerializeField, Output(Name = "Complete")]
        [HideInInspector] private NOutput m_complete = new NOutput();
        [SerializeField] private W m_animParam;
        
        public NOutput Complete => m_complete;
        public W AnimParam => m_animParam;

        protected virtual bool ValidAnimParam(NParam param)
        {
            return param is W;
        }

        protected virtual void OnAnimParamChange()
        {
        }

        protected static UnityEngine.Animator GetAnimator(NProcessor processor)
        {
            return NTarget.Get<UnityEngine.Animator>(processor);
        }
    }
}
