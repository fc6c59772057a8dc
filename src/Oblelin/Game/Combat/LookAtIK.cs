/*
 * Aims one joint of an animated rig at a world point through a Playables animation graph. The
 * first SetTarget call builds the graph. It wraps a LookAtJob bound to the joint and feeds the
 * Animator output. Later calls only push a changed target into the job. The graph stays stopped
 * until EnableIK(true) plays it, and OnDisable destroys it, so the next SetTarget rebuilds it from
 * the current inspector values.
 */
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;

namespace Oblelin.Game.Combat
{
    public class LookAtIK : MonoBehaviour
    {
        /// <summary>
        /// Angle limits passed to the job can be entered in either order, because SetTarget sorts
        /// them with Min and Max: 30 and -45 become a range of -45 to 30.
        /// </summary>
        public float m_minAngle = -60f;
        public float m_maxAngle = 60f;
        public enum Axis
        {
            Forward,
            Back,
            Up,
            Down,
            Left,
            Right
        }

        [SerializeField]
        private Transform m_joint;

        [SerializeField]
        private Animator m_animator;

        [SerializeField]
        public Axis m_axis;

        /// <summary>
        /// Starts at positive infinity as an unset marker; the first SetTarget overwrites it
        /// without comparing.
        /// </summary>
        private Vector3 m_target = Vector3.positiveInfinity;

        private PlayableGraph m_graph;

        private AnimationScriptPlayable m_lookAtPlayable;

        private const string GRAPH_NAME = "LookAtIK";

        private const string OUTPUT_NAME = "output";

        /// <summary>
        /// True from the first SetTarget until OnDisable. It gates EnableIK and decides whether
        /// SetTarget builds the graph or updates the job.
        /// </summary>
        private bool m_initialized;

        /// <summary>
        /// Maps the serialized enum to a local unit vector for the job; a value outside the enum
        /// falls back to forward.
        /// </summary>
        private Vector3 GetAxisVector(Axis axis)
        {
            switch (axis)
            {
                case Axis.Forward:
                    return Vector3.forward;
                case Axis.Back:
                    return Vector3.back;
                case Axis.Up:
                    return Vector3.up;
                case Axis.Down:
                    return Vector3.down;
                case Axis.Left:
                    return Vector3.left;
                case Axis.Right:
                    return Vector3.right;
                default:
                    return Vector3.forward;
            }
        }

        private void OnDisable()
        {
            if (m_initialized && m_graph.IsValid())
            {
                m_graph.Destroy();
            }
            // Clearing the flag makes the next SetTarget build a new graph, since the old one has
            // been destroyed.
            m_initialized = false;
        }

        public void SetTarget(Vector3 target)
        {
            if (!m_initialized)
            {
                m_initialized = true;
                m_target = target;
                m_graph = PlayableGraph.Create(GRAPH_NAME);
                // GameTime ticks on scaled time, so changing Time.timeScale also scales the job's
                // updates.
                m_graph.SetTimeUpdateMode(DirectorUpdateMode.GameTime);
                AnimationPlayableOutput output = AnimationPlayableOutput.Create(m_graph, OUTPUT_NAME, m_animator);

                LookAtJob job = new LookAtJob
                {
                    Joint = m_animator.BindStreamTransform(m_joint),
                    Target = m_target,
                    Axis = GetAxisVector(m_axis),
                    MinAngle = Mathf.Min(m_minAngle, m_maxAngle),
                    MaxAngle = Mathf.Max(m_minAngle, m_maxAngle)
                };

                // The graph is created here but not played, so nothing moves until EnableIK(true).
                m_lookAtPlayable = AnimationScriptPlayable.Create<LookAtJob>(m_graph, job);
                output.SetSourcePlayable(m_lookAtPlayable);
                return;
            }
            
            // Unity's Vector3 inequality is approximate, so moves below its small tolerance are
            // not pushed. Job data is a struct copy that must be read, changed and written back,
            // or the running job keeps the old target.
            if (m_target != target)
            {
                LookAtJob job = m_lookAtPlayable.GetJobData<LookAtJob>();
                job.Target = target;
                m_lookAtPlayable.SetJobData(job);
                m_target = target;
            }
        }

        /// <summary>
        /// Ignored before the first SetTarget, because no graph exists yet. Stopping checks IsValid
        /// and IsPlaying, so repeated disables do nothing.
        /// </summary>
        public void EnableIK(bool enable)
        {
            if (!m_initialized)
                return;
            
            if (enable)
            {
                m_graph.Play();
            }
            else if(m_graph.IsValid() && m_graph.IsPlaying())
            {
                m_graph.Stop();
            }
        }
    }
}
