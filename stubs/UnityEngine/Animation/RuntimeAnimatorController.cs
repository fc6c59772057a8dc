// Stand-in for UnityEngine.RuntimeAnimatorController: an animator controller asset as it ships (JSON under src/Data): its parameters
// and their types, and its layers of states, each with its clip, tag, behaviours and transitions (on parameter conditions and on exit
// time), as the Animator runs them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal AnimatorControllerParameter[] m_Parameters = new AnimatorControllerParameter[0];
        internal AnimatorLayerData[] m_Layers = new AnimatorLayerData[0];

        public AnimationClip[] animationClips
        {
            get
            {
                var clips = new List<AnimationClip>();
                foreach (AnimatorLayerData layer in m_Layers)
                {
                    foreach (AnimatorStateData state in layer.m_States)
                    {
                        if (state.m_Motion != null && !clips.Contains(state.m_Motion))
                        {
                            clips.Add(state.m_Motion);
                        }
                    }
                }
                return clips.ToArray();
            }
        }
    }

    /// <summary>
    /// A layer: its states, the first the default one.
    /// </summary>
    [Serializable]
    internal sealed class AnimatorLayerData
    {
        internal string m_Name = "Base Layer";
        internal AnimatorStateData[] m_States = new AnimatorStateData[0];
    }

    /// <summary>
    /// A state: its clip (none: it lasts a second), its tag, and the behaviours and transitions it has.
    /// </summary>
    [Serializable]
    internal sealed class AnimatorStateData
    {
        internal string m_Name = string.Empty;
        internal string m_Tag = string.Empty;
        internal AnimationClip m_Motion;
        internal StateMachineBehaviour[] m_StateMachineBehaviours = new StateMachineBehaviour[0];
        internal AnimatorTransitionData[] m_Transitions = new AnimatorTransitionData[0];
    }

    /// <summary>
    /// A transition to the named state once its conditions hold and, with an exit time, once the state's normalized time reaches it.
    /// There is no blending: the destination starts at once.
    /// </summary>
    [Serializable]
    internal sealed class AnimatorTransitionData
    {
        internal string m_DestinationState = string.Empty;
        internal bool m_HasExitTime;
        internal float m_ExitTime = 1f;
        internal AnimatorConditionData[] m_Conditions = new AnimatorConditionData[0];
    }

    [Serializable]
    internal sealed class AnimatorConditionData
    {
        internal AnimatorConditionMode m_Mode;
        internal string m_Parameter = string.Empty;
        internal float m_Threshold;
    }

    internal enum AnimatorConditionMode
    {
        If,
        IfNot,
        Greater,
        Less,
        Equals,
        NotEqual
    }
}
