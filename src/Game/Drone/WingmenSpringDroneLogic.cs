/*
 * Wingman drone that flies out from a port to its owner, starts shooting after a delay, and
 * returns to the port before switching itself off. FlyIn activates the drone and its GameObject,
 * sets it to follow the owner and resets a timer. Update advances that timer and enables the
 * shooter once it passes Config.FlyInAttackDelay, unless the drone is flying out. FlyOut retargets
 * the port, disables the shooter and starts a coroutine that deactivates and hides the object
 * after Config.DeactivateDelay; a new FlyIn cancels that pending coroutine.
 */
using Engine.NGraph.Runtime;
using System.Collections;
using UnityEngine;

namespace Game.Drone
{
    [NSubject]
    public class WingmenSpringDroneLogic : SpringDroneLogic<WingmenSpringDroneConfig, Models.WingmenSpringDroneModel>
    {
        private float m_flyInTimer;
        private bool m_isFlyingOut;
        private Coroutine m_deactivateRoutine;

        public Transform DronePort { get; set; }

        private void OnEnable()
        {
            if (IsActive == false)
            {
                return;
            }

            transform.parent = null;
            // The drone is detached and snapped to the port so each flight starts there; FlyIn
            // switches the follow target to the owner after SetActive returns.
            transform.position = DronePort.position;
            DroneMovementLogic.SetPosition(DronePort.position);
            DroneMovementLogic.FollowTarget = DronePort;
        }

        public override void Update()
        {
            if (IsActive == false)
            {
                return;
            }

            base.Update();

            m_flyInTimer += Time.deltaTime;

            // With a delay of 0.5, shooting is enabled on the first frame the timer exceeds 0.5
            // and is set again on every later frame.
            if (m_flyInTimer > Config.FlyInAttackDelay && m_isFlyingOut == false)
            {
                SetShooterState(true);
            }
        }

        public void FlyIn()
        {
            // Cancelling the pending deactivation stops an earlier FlyOut from switching the drone
            // off after it has flown in again.
            if (m_deactivateRoutine != null)
            {
                StopCoroutine(m_deactivateRoutine);
                m_deactivateRoutine = null;
            }

            // Cleared so that Update can enable shooting again once the delay passes.
            m_isFlyingOut = false;
            Activate();

            gameObject.SetActive(true);
            m_flyInTimer = 0;
            DroneMovementLogic.FollowTarget = Owner.Value.transform;
            SetShooterState(false);
        }

        public void FlyOut()
        {
            // FlyOut has no effect on an inactive drone, so no deactivation coroutine is started.
            if (IsActive == false)
            {
                return;
            }

            DroneMovementLogic.FollowTarget = DronePort;
            m_isFlyingOut = true;
            SetShooterState(false);
            m_deactivateRoutine = StartCoroutine(DeactivateWithDelay());
        }

        private IEnumerator DeactivateWithDelay()
        {
            yield return new WaitForSeconds(Config.DeactivateDelay);

            Deactivate();
            // The flag is reset only after the delay, so Update keeps the shooter off for the
            // whole return flight.
            m_isFlyingOut = false;
            gameObject.SetActive(false);
        }

        private void SetShooterState(bool isShooterEnable)
        {
            DroneCombatLogic.IsShooterEnable = isShooterEnable;
        }
    }
}
