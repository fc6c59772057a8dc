/*
 * Moves the drone to a destination and then holds it there while the child FishingDroneLogic
 * fishes. Before arrival, each frame turns the drone toward the target and moves it a fixed step
 * with scanning off. Within MIN_DISTANCE it turns scanning on and marks arrival. After arrival, or
 * with no destination set, it eases its rotation to a fixed angle and lerps horizontally toward
 * the destination, or toward the baited fish while diving.
 */
using UnityEngine;

namespace Oblelin.Game.Fishing {
    public class FishingDroneNavigationLogic : MonoBehaviour {
        private Vector3 m_destinationPoint = Vector3.zero;

        /// <summary>
        /// Update divides this by 100, so each frame moves 0.12 world units whatever the frame
        /// rate.
        /// </summary>
        private const float MOVE_SPEED = 12f; // Drone forward movement speed in centimeters per frame
        private const float ROTATION_SPEED = 5f;
        private const float MIN_DISTANCE = 0.1f;
        private const float LERP_SPEED_MULTIPLIER = 10f;

        private bool m_hasArrived = false;

        private FishingDroneLogic m_fishingDroneLogic;
        public bool HasArrived() {
            return m_hasArrived;
        }
        private void Awake() {
            m_fishingDroneLogic = GetComponentInChildren<FishingDroneLogic>();
        }

        public void SetDestination(Vector3 destination) {
            m_destinationPoint = destination;
            m_hasArrived = false;
        }

        public Vector3 GetDestination() {
            return m_destinationPoint;
        }

        private void Update() {
            // A destination of exactly Vector3.zero counts as unset; the drone then only drifts
            // toward it by lerp instead of flying there.
            if (m_destinationPoint == Vector3.zero || m_hasArrived) {
                var cameraReturnRotaation = Quaternion.Euler(new Vector3(-20, -180, 0));
                transform.rotation = Quaternion.Slerp(transform.rotation, cameraReturnRotaation, Time.deltaTime * ROTATION_SPEED);

                Vector3 destination;

                if (m_fishingDroneLogic.IsDiving() && m_fishingDroneLogic.GetBaitedFish()) {
                    // The lerp factor is deltaTime times 10, about 0.17 at 60 fps, so each frame
                    // closes roughly a sixth of the remaining gap.
                    destination = Vector3.Lerp(transform.position, m_fishingDroneLogic.GetBaitedFish().transform.position,
                        Time.deltaTime * LERP_SPEED_MULTIPLIER);
                    
                } else {
                    destination = Vector3.Lerp(transform.position, GetDestination(), Time.deltaTime * LERP_SPEED_MULTIPLIER);
                }
                // The height is kept, so only the horizontal position follows the target.
                destination.y = transform.position.y;
                transform.position = destination;
                
                return;
            }

            // A dive before arrival pauses the movement.
            if (m_fishingDroneLogic.IsDiving()) {
                return;
            }

            // Example: with 0.12 units per step, a drone 1 unit away needs 8 frames to come within
            // 0.1.
            if (Vector3.Distance(transform.position, m_destinationPoint) > MIN_DISTANCE) {
                var targetPosition = m_destinationPoint;
                targetPosition.y = transform.position.y;

                var targetDirection = targetPosition - transform.position;
                Quaternion rotation = Quaternion.LookRotation(targetDirection);
                transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * ROTATION_SPEED);

                var movementDirection = (m_destinationPoint - transform.position).normalized;
                transform.Translate(movementDirection * MOVE_SPEED / 100f, Space.World);
                // Called on every frame of movement; EnableScan itself posts sounds only when the
                // state changes.
                m_fishingDroneLogic.EnableScan(false);
            }else {
                m_fishingDroneLogic.EnableScan(true);
                m_hasArrived = true;
            }
        }
    }
}
