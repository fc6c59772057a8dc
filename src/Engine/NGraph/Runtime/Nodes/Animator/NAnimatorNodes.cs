/*
 * Defines Animator-driven graph nodes. Abstract bases look up the target's Animator and compare a
 * configured state hash on a configured layer with either the current state or the destination of
 * an active transition. Concrete nodes branch on that check, wait for a state to be entered or
 * left, or write a float or trigger parameter. The waiting nodes can run an optional While
 * sub-processor alongside them. It is created in Begin, ticked once per Run before the state check
 * and destroyed in End, and a BREAK from it ends the wait through the Break output.
 */
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Animator
{
    #region Abstract

    /// <summary>
    /// Base for Animator nodes with a single exit; derived Run methods continue through Output,
    /// which is shown as Complete.
    /// </summary>
    public abstract class NAnimParamNode<T> : Base.NParamNode<T> where T : NAnimParam
    {
        [SerializeField, Output(Name = "Complete"), HideInInspector]
        NOutput m_output = new NOutput();

        protected NOutput Output => m_output;

        /// <summary>
        /// Looks up the Animator through NTarget for the given processor on every call instead of
        /// caching it, so each Run fetches it again.
        /// </summary>
        protected static UnityEngine.Animator GetAnimator(NProcessor processor)
        {
            return NTarget.Get<UnityEngine.Animator>(processor);
        }
    }

    /// <summary>
    /// Branching counterpart: derived nodes finish in the same Run through True or False instead of
    /// one Complete output.
    /// </summary>
    public abstract class NAnimBranchParamNode<T> : Base.NParamNode<T> where T : NAnimParam
    {
        [SerializeField, Output(Name = "True"), HideInInspector]
        NOutput m_true = new NOutput();

        [SerializeField, Output(Name = "False"), HideInInspector]
        NOutput m_false = new NOutput();

        protected NOutput True => m_true;
        protected NOutput False => m_false;

        protected static UnityEngine.Animator GetAnimator(NProcessor processor)
        {
            return NTarget.Get<UnityEngine.Animator>(processor);
        }
    }

    /// <summary>
    /// Base for nodes that wait on an Animator state over several ticks and can drive a While
    /// branch meanwhile; Break is public while the other outputs are protected.
    /// </summary>
    public abstract class NAnimStateNode : NAnimParamNode<NStateAnimParam>
    {
        [SerializeField, HideInInspector, Output(Name = "While")] NOutput m_parallel = new();
        [SerializeField, Output(Name = "Break"), HideInInspector] NOutput m_break = new();

        public NOutput Break => m_break;

        protected NOutput Parallel => m_parallel;

        /// <summary>
        /// During a transition the current state is still the one being left, so a state being
        /// blended into is only caught by IsNext.
        /// </summary>
        protected bool IsCurrent(UnityEngine.Animator animator)
        {
            return animator.GetCurrentAnimatorStateInfo(Param.LayerIndex).fullPathHash == Param.StateHash;
        }

        /// <summary>
        /// The modulo keeps only the progress within the current loop, so a normalizedTime of 2.3
        /// on a looping clip gives 0.3; a clip that does not loop holds at 1 once it has ended.
        /// </summary>
        protected float GetCurrentNormalizedTime(UnityEngine.Animator animator)
        {
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(Param.LayerIndex);
            return info.loop ? info.normalizedTime % 1 : Mathf.Min(info.normalizedTime, 1f);
        }

        /// <summary>
        /// Same reduction as GetCurrentNormalizedTime, applied to the state the layer is
        /// transitioning into.
        /// </summary>
        protected float GetNextNormalizedTime(UnityEngine.Animator animator)
        {
            AnimatorStateInfo info = animator.GetNextAnimatorStateInfo(Param.LayerIndex);
            return info.loop ? info.normalizedTime % 1 : Mathf.Min(info.normalizedTime, 1f);
        }

        /// <summary>
        /// Outside a transition there is no next state to compare, so the result is false.
        /// </summary>
        protected bool IsNext(UnityEngine.Animator animator)
        {
            if (animator.IsInTransition(Param.LayerIndex))
            {
                return animator.GetNextAnimatorStateInfo(Param.LayerIndex).fullPathHash == Param.StateHash;
            }

            return false;
        }

        /// <summary>
        /// Holds the While sub-processor and its last reported state for each processor. Both are
        /// filled in Begin and released in End, and only when While is connected.
        /// </summary>
        NBuffer<NProcessor> m_parallelBuffer = new NBuffer<NProcessor>();

        NBuffer<NState> m_stateBuffer = new NBuffer<NState>();

        internal override void Begin(NProcessor processor)
        {
            // With While unconnected nothing is stored, and Running and End return early on the
            // same test, so these three checks must stay in step.
            if (!Parallel)
            {
                return;
            }

            // Starts a pooled processor at the node wired to While, using the owning processor's
            // GUID and graph config, and records it as RUNNING.
            m_parallelBuffer.Put(processor, ObjectPool<NProcessor>.Pop().Init(processor.GUID, Parallel.Node, processor.GraphConfig));
            m_stateBuffer.Put(processor, NState.RUNNING);
        }

        /// <summary>
        /// Ticks the While branch once and returns its state; callers act only on BREAK. Once BREAK
        /// is stored the branch is no longer processed, so every later call returns BREAK at once.
        /// Without While it reports COMPLETE, which never takes the break path.
        /// </summary>
        protected NState Running(NProcessor processor)
        {
            if (!Parallel)
            {
                return NState.COMPLETE;
            }

            NState state = m_stateBuffer.Pull(processor);

            if (state == NState.BREAK)
            {
                return state;
            }

            NState parallelState = m_parallelBuffer.Pull(processor).Process();

            m_stateBuffer.Put(processor, parallelState);

            return parallelState;
        }

        internal override void End(NProcessor processor)
        {
            if (!Parallel)
            {
                return;
            }

            // Returns the sub-processor to its pool and drops the stored state, so nothing for
            // this processor is left in either buffer.
            NProcessorPool.DestroyPush(m_parallelBuffer.Pop(processor));

            m_stateBuffer.Pop(processor);
        }
    }

    /// <summary>
    /// Branching base with the same state-hash tests but no While branch, since derived nodes
    /// resolve in one Run.
    /// </summary>
    public abstract class NAnimStateBranchNode : NAnimBranchParamNode<NStateAnimParam>
    {
        protected bool IsCurrent(UnityEngine.Animator animator)
        {
            return animator.GetCurrentAnimatorStateInfo(Param.LayerIndex).fullPathHash == Param.StateHash;
        }

        protected bool IsNext(UnityEngine.Animator animator)
        {
            if (animator.IsInTransition(Param.LayerIndex))
            {
                return animator.GetNextAnimatorStateInfo(Param.LayerIndex).fullPathHash == Param.StateHash;
            }

            return false;
        }
    }

    #endregion // Abstract

    #region Working

    #region Public
    [NNode("Is In State", "Animator", "#057684", false, false, false)]
    public class NAnimStateCurrentNode : NAnimStateBranchNode
    {
        /// <summary>
        /// A transition into the state counts as being in it, so a layer blending toward the state
        /// already takes True.
        /// </summary>
        internal override NResult Run(NProcessor processor)
        {
            var animator = GetAnimator(processor);

            return IsCurrent(animator) || IsNext(animator)
                ? NResult.COMPLETE.SetOutput(True)
                : NResult.COMPLETE.SetOutput(False);
        }
    }

    [NNode("Wait Enter State", "Animator", "#057684", false, false, false)]
    public class NAnimStateWaitEnterNode : NAnimStateNode
    {
        internal override NResult Run(NProcessor processor)
        {
            var animator = GetAnimator(processor);

            // The While branch is ticked before the Animator is checked, so a BREAK on the same
            // tick the state is reached still leaves through Break.
            if (Running(processor) == NState.BREAK)
                return NResult.COMPLETE.SetOutput(Break);

            // Completes as soon as the state is current or is the destination of a transition, for
            // example on the first frame of the blend into it.
            if (!IsCurrent(animator) && !IsNext(animator))
                return NResult.RUNNING;

            return NResult.COMPLETE.SetOutput(Output);
        }
    }

    [NNode("Wait Exit State", "Animator", "#057684", false, false, false)]
    public class NAnimStateWaitExitNode : NAnimStateNode
    {
        internal override NResult Run(NProcessor processor)
        {
            var animator = GetAnimator(processor);

            if (Running(processor) == NState.BREAK)
                return NResult.COMPLETE.SetOutput(Break);

            // Keeps waiting while the state is current or being entered. If the state is never
            // entered, this completes on the first Run.
            if (!IsCurrent(animator) && !IsNext(animator))
                return NResult.COMPLETE.SetOutput(Output);

            return NResult.RUNNING;
        }
    }

    #endregion // Public

    #region Private
    [NNode("Set Float", "Animator", "#057684", false, false, false)]
    public class NAnimSetFloatNodeOld : NAnimParamNode<NFloatValueAnimParam>
    {
        /// <summary>
        /// Writes the fixed ParamValue to the parameter hash and completes in the same Run.
        /// </summary>
        internal override NResult Run(NProcessor processor)
        {
            UnityEngine.Animator animator = GetAnimator(processor);

            animator.SetFloat(Param.ParamHash, Param.ParamValue);

            return NResult.COMPLETE.SetOutput(Output);
        }
    }

    [NNode("Animator Set Trigger OLD", "Animator", "#057684", false, false, false)]
    public class NSetTriggerAnimNodeOld : NSetAnimValueNode<NGeneratedParam<bool>, NTriggerAnimParam>
    {
        /// <summary>
        /// Param is evaluated for this processor on each Run: true sets the trigger, and false
        /// resets it so that a pending trigger is cleared.
        /// </summary>
        internal override NResult Run(NProcessor processor)
        {
            UnityEngine.Animator animator = GetAnimator(processor);

            if (Param.GetValue(processor))
            {
                animator.SetTrigger(AnimParam.ParamHash);
            }
            else
            {
                animator.ResetTrigger(AnimParam.ParamHash);
            }

            return NResult.COMPLETE.SetOutput(Complete);
        }
    }
    #endregion
    #endregion // Working
}
