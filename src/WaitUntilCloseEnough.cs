using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// 목표 위치에 충분히 가까워질 때까지 기다리는 Task.
/// Wait until the agent is close enough to the target.
/// </summary>
public class WaitUntilCloseEnough : Conditional
{
    #region SerializedFields

    [SerializeField]
    private Mode m_mode = Mode.Transform;
    [SerializeField]
    private SharedTransform m_target;
    [SerializeField]
    private SharedVector3 m_position;
    [SerializeField]
    private SharedFloat m_maxDistance;

    #endregion SerializedFields

    #region Methods

    /// <summary>
    /// Executes each time the task is ticked.
    /// </summary>
    /// <returns>
    /// Returns the current status i.e. Success, Failed or Executing.
    /// </returns>
    public override TaskStatus OnUpdate()
    {
        if (m_mode == Mode.Transform)
        {
            if (m_target.Value == null)
            {
                return TaskStatus.Failure;
            }
        }

        // Comparing squared lengths avoids a square root; for example, a max distance of 3 gives a
        // limit of 9, so a point at distance 3 counts as close enough.
        float minSqrMagnitude = m_maxDistance.Value * m_maxDistance.Value;
        // In Position mode m_target is never read, so a null transform only fails in Transform
        // mode.
        if (((m_mode == Mode.Transform ? m_target.Value.position : m_position.Value) - transform.position).sqrMagnitude <= minSqrMagnitude)
        {
            return TaskStatus.Success;
        }

        // Keeps returning Running until within range, so the tree waits here instead of failing.
        return TaskStatus.Running;
    }

    #endregion Methods

    #region Nested Types

    /// <summary>
    /// Determines if the target is provided as a Transform component or as a position vector.
    /// </summary>
    public enum Mode
    {
        Transform,
        Position
    }

    #endregion Nested Types
}
