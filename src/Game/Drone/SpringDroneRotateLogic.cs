using Oblelin.Engine;
using Engine.NGraph.Runtime;
using UnityEngine;

namespace Game.Drone
{
    [NSubject]
    public class SpringDroneRotateLogic : MonoBehaviour
    {
        private Vector3 m_fixedUpdatePosition;
        private Vector3 m_updatePosition;
        private float m_fixedTimeSpeed;

        public SpringDroneRotateConfig Config { get; set; }

        public Transform FollowTarget { get; set; }
        public ITargetProvider TargetProvider { get; set; }

        public void SetPosition(Vector3 position)
        {
            m_fixedUpdatePosition = position;
            m_updatePosition = position;
        }

        [NMethod]
        public void RotateWithPlayer()
        {
            var forward = FollowTarget.forward;

            Rotate(forward.XZ());
        }

        [NMethod]
        public void FaceToPlayer()
        {
            var direction = FollowTarget.position - transform.position;

            Rotate(direction.XZ());
        }

        [NMethod]
        public void FaceToTarget()
        {

            if (TargetProvider.GetTarget(out var targetPosition) == false)
            {
                return;
            }

            var direction = targetPosition - transform.position;

#if UNITY_EDITOR
            Debug.DrawLine(transform.position, transform.position + direction, Color.red);
#endif

            Rotate(direction.XZ());
        }

        [NMethod]
        public void RotateWithMovement()
        {
            if (m_fixedTimeSpeed < Config.RotateWithMovementSpeedThreshold)
            {
                return;
            }

            var direction = (transform.position - m_updatePosition);

            if (direction.XZ() == Vector3.zero)
            {
                return;
            }

            Rotate(direction.XZ());
        }

        [NMethod]
        public void FaceToInteractionTarget()
        {
            if (TargetProvider.GetInteractionTarget() == null)
            {
                return;
            }

            var direction = TargetProvider.GetInteractionTarget().position - transform.position;

            Rotate(direction.XZ());
        }

        private void Rotate(Vector3 forward)
        {            
            var targetRotation = Quaternion.LookRotation(forward);

            transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, Time.deltaTime * Config.RotateSpeed); 
            
            m_updatePosition = transform.position;
        }

        public float InteractionTargetAngle()
        {
            var direction = TargetProvider.GetInteractionTarget().position - transform.position;
            direction.y = 0;
            var targetRotation = Quaternion.LookRotation(direction);
            return Quaternion.Angle(transform.rotation, targetRotation);
        }

        private void FixedUpdate()
        {
            m_fixedTimeSpeed = (transform.position - m_fixedUpdatePosition).magnitude;
            m_fixedUpdatePosition = transform.position;
        }
    }
}
