/*
 * Reports the reload state's lifetime to C# subscribers: ReloadStarted fires when the animator
 * enters the state, ReloadUpdated on each update with progress, and ReloadEnded on any exit.
 */
using System;
using UnityEngine;

/// <summary>
/// Used in reload animations to dispatch start and end events
/// </summary>
public class ReloadBehaviour : StateMachineBehaviour
{
    /// <summary>
    /// This is the normalized time at which progress reads 1, and it must be above zero because it
    /// is the divisor below.
    /// </summary>
    [SerializeField]
    private float m_normalizedExitTime = 1.0f;

    public event Action ReloadStarted;
    public event Action ReloadEnded;
    public event Action<float> ReloadUpdated;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        ReloadStarted?.Invoke();
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, UnityEngine.Animations.AnimatorControllerPlayable controller)
    {
        base.OnStateExit(animator, stateInfo, layerIndex, controller);

        ReloadEnded?.Invoke();
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, UnityEngine.Animations.AnimatorControllerPlayable controller)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex, controller);

        // With 0.8, a normalized time of 0.4 reports 0.5, and the value passes 1 once
        // normalizedTime does.
        ReloadUpdated?.Invoke(stateInfo.normalizedTime / m_normalizedExitTime);
    }
}
