using System.Collections;
using UnityEngine;

namespace Oblelin.Game.Combat.HyperCube
{
    /// <summary>
    /// Holds one cube on a pivot that revolves about a tilted axis, then hands the cube off to fly
    /// to its turret position when the revolution time runs out.
    /// </summary>
    public class HyperCubeTurretCubeOrbitLogic : MonoBehaviour
    {
        [SerializeField]
        private Vector3 m_revolutionAxisVec = new Vector3(0f, 1f, 0f);
        [SerializeField]
        private float m_revolutionRadius = 2f;
        [SerializeField]
        private float m_revolutionAngularSpeed = 90f;
        [SerializeField]
        private float m_revolutionTime = 5f;
        [SerializeField]
        private float m_warningVFXDelay = 3f;
        [SerializeField]
        private float m_warningVFXLifetime = 2f;
        /// <summary>
        /// Seconds waited by DelayedSetup before this orbit becomes active and pops its cube.
        /// </summary>
        [SerializeField]
        private float m_startDelay;
        /// <summary>
        /// Angle in degrees, about the revolution axis, at which the cube sits when the revolution
        /// ends.
        /// </summary>
        [SerializeField]
        private float m_endingAngle;
        [SerializeField]
        private Game.Combat.HyperCube.HyperCubeTurretSpawnerLogic m_spawnerLogic;

        private float m_endTime;
        private Quaternion m_axisTilt;
        private Game.Combat.HyperCube.HyperCubeTurretCubeLogic m_orbiter;
        private Game.Combat.HyperCube.HyperCubeTurretCubeLogic m_orbiterPrototype;

        public void Init(Game.Combat.HyperCube.HyperCubeTurretCubeLogic orbiterPrototype)
        {
            m_orbiterPrototype = orbiterPrototype;
        }

        /// <summary>
        /// Started as a coroutine by the spawner; the object is activated only after the delay, so
        /// Update does not run on a stale end time.
        /// </summary>
        public IEnumerator DelayedSetup(Vector3 turretPos)
        {
            yield return new WaitForSeconds(m_startDelay);
            gameObject.SetActive(true);
            Setup(turretPos);
        }

        private void Setup(Vector3 turretPos)
        {
            // Example: with a revolution time of 5 and a speed of 90, the pivot starts 450 degrees
            // before the ending angle and sweeps back to it.
            m_endTime = Time.time + m_revolutionTime;
            // Rotate radius so that y-axis made no difference in the orbit:
            m_axisTilt = Quaternion.FromToRotation(Vector3.up, m_revolutionAxisVec);
            // This allows the orbiter to appear at the destination angle when m_endTime comes:
            Quaternion endAngleRotation = Quaternion.AngleAxis((m_endingAngle - (m_revolutionTime * m_revolutionAngularSpeed)), Vector3.up);
            // Rotate 'from' radius towards 'to' radius:
            transform.localRotation = m_axisTilt * endAngleRotation;
            // Setup attached cube:
            m_orbiter = global::Game.Combat.Scripts.Weapons_New.BehaviourPool<Game.Combat.HyperCube.HyperCubeTurretCubeLogic, Game.Combat.HyperCube.HyperCubeTurretCubePool>
                .Get(m_orbiterPrototype)
                .Pop();
            m_orbiter.ReleaseEvent += OnOrbiterReleased;
            m_orbiter.gameObject.SetActive(true);
            // Attach to current and place at the end of the 'from' radius:
            m_orbiter.transform.parent = transform;
            // Negative z puts the cube on the radius that the pivot rotation swings round.
            m_orbiter.transform.localPosition = new Vector3(0, 0, -m_revolutionRadius);
            // Hand over cube control:
            m_orbiter.Setup(m_revolutionAxisVec, turretPos, m_warningVFXDelay, m_warningVFXLifetime, m_spawnerLogic);
        }

        private void Update()
        {
            float timeLeft = m_endTime - Time.time;
            // The cube flies once and the orbit deactivates itself, so Fly is not called again
            // until the next setup.
            if (timeLeft <= 0)
            {
                m_orbiter.Fly();
                gameObject.SetActive(false);
            }
            else
            {
                // Overwrite to keep aligned with axis tilt:
                Quaternion endAngleRotation = Quaternion.AngleAxis((m_endingAngle - (timeLeft * m_revolutionAngularSpeed)), Vector3.up);
                transform.localRotation = m_axisTilt * endAngleRotation;
            }
        }

        /// <summary>
        /// Runs when the cube goes back to the pool, from ReleaseCube or on its landing, so a cube
        /// already back is not released again.
        /// </summary>
        private void OnOrbiterReleased(Game.Combat.HyperCube.HyperCubeTurretCubeLogic orbiter)
        {
            orbiter.ReleaseEvent -= OnOrbiterReleased;
            if (m_orbiter == orbiter)
            {
                m_orbiter = null;
            }
        }

        /// <summary>
        /// Safe to call repeatedly; the cube is released at most once per setup because the
        /// reference is cleared.
        /// </summary>
        public void ReleaseCube()
        {
            gameObject.SetActive(false);
            if (m_orbiter != null)
            {
                m_orbiter.Release();
                m_orbiter = null;
            }
        }
    }
}
