/*
 * Serves as the base for graph parameters that read a value from the processor's target Animator
 * through a serialized animator-parameter descriptor of type W. Subclasses implement GetValue
 * using AnimParam.ParamHash. ValidAnimParam accepts only instances of W, and OnAnimParamChange is
 * an empty hook for subclasses to override.
 */
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Animator
{
    public abstract class NGetAnimValueParam<T, W> : NGeneratedParam<T> where W : NAnimParam
    {
        [HideInInspector, SerializeField, Output(Name = "Complete")] private NOutput m_complete = new NOutput();
        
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
