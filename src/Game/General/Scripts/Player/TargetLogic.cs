/*
 * Maintains the player's aim point. Start creates a free-standing "AIM_TARGET" transform.
 * UpdatePosition places it where the camera ray through the mouse meets a horizontal plane at the
 * height of the active weapon's aim container. RaycastPoint first tries a physics hit and falls
 * back to the same plane reticle. m_direction keeps the last aim heading, used to push the point
 * out to the aim container's radius when the cursor is closer to the player than the hand.
 * WorldToMousePosition maps a world position back to screen space through that plane. Start must
 * run before UpdatePosition, because Transform is null until then.
 */
using Cinemachine;
using Cinemachine.Utility;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Game.General.Scripts.Player
{
    public class TargetLogic : MonoBehaviour
    {
        private const string AIM_TARGET_NAME = "AIM_TARGET";
        private const float RAYCAST_LENGTH = 100f;
        private const float EPSILON = 0.1f;
        
        private static readonly int R_HAND_PISTOL_AIM = Animator.StringToHash("R_HAND_PISTOL_AIM");
        private static readonly int R_HAND_RIFLE_AIM = Animator.StringToHash("R_HAND_RIFLE_AIM");
        private static readonly int R_HAND_HEAVY_AIM = Animator.StringToHash("R_HAND_HEAVY_AIM");
        private static readonly int R_HAND_LAUNCHER_AIM = Animator.StringToHash("R_HAND_LAUNCHER_AIM");
        private static readonly int DEFAULT_AIM = Animator.StringToHash("DEFAULT_AIM");
        
        [SerializeField] private BaseWeaponLogic m_weaponLogic;

        /// <summary>
        /// A shared default buffer; results are cleared right after being read.
        /// </summary>
        private static NonAllocRaycast NON_ALLOC_RAYCAST => NonAllocRaycast.DEFAULT;
        public Transform Transform { get; private set; }
        /// <summary>
        /// Recomputed on every access from the currently active weapon.
        /// </summary>
        public Transform AimTarget => GetAimTarget();
        
        private Vector3 m_lastMousePosition;
        /// <summary>
        /// Starts as the player's forward and is rewritten whenever a computed aim point lies
        /// outside the hand radius.
        /// </summary>
        private Vector3 m_direction;

        /// <summary>
        /// Any animation type besides the four listed uses the DEFAULT_AIM container.
        /// </summary>
        private Transform GetAimTarget()
        {
            switch (m_weaponLogic.ActiveWeapon.AnimationType)
            {
                case WeaponAnimationType.PISTOL:
                    return m_weaponLogic.Containers[R_HAND_PISTOL_AIM];
                case WeaponAnimationType.RIFLE:
                    return m_weaponLogic.Containers[R_HAND_RIFLE_AIM];
                case WeaponAnimationType.HEAVY:
                    return m_weaponLogic.Containers[R_HAND_HEAVY_AIM];
                case WeaponAnimationType.LAUNCHER:
                    return m_weaponLogic.Containers[R_HAND_LAUNCHER_AIM];
                default:
                    return m_weaponLogic.Containers[DEFAULT_AIM];
            }
        }

        private void Start()
        {
            Transform = new GameObject(AIM_TARGET_NAME).transform;
            m_direction = transform.forward;
        }

        public void UpdatePosition(Vector2 mousePosition)
        {
            // Stored so that a later RaycastPoint call uses the same screen position.
            m_lastMousePosition = mousePosition;
            Transform.position = CalculatePosition();
        }
        
        public Vector3 RaycastPoint(LayerMask layerMask)
        {
            var ray = CinemachineCore.Instance.GetActiveBrain(0).OutputCamera.ScreenPointToRay(m_lastMousePosition);
            NON_ALLOC_RAYCAST.RayCast(ray, RAYCAST_LENGTH, layerMask);
            if (NON_ALLOC_RAYCAST.NotEmpty)
            {
                // Uses the first entry and clears the buffer, so the next caller starts from empty
                // results.
                var data = NON_ALLOC_RAYCAST.Results[0];
                NON_ALLOC_RAYCAST.Clear();

                var point = AimTarget.position;
                // The 0.1 nudge moves the target slightly past the hit surface along the ray.
                var target = data.Point + ray.direction * EPSILON;
                var localDir = (target - point).normalized;
                
                var position = transform.position;
                var direction = target - position;
                var aimTargetDirection = point - position;

                aimTargetDirection = aimTargetDirection.ProjectOntoPlane(Vector3.up);
                var magnitude = aimTargetDirection.magnitude;

                direction = direction.ProjectOntoPlane(Vector3.up);
                // The hit is accepted only when it is horizontally farther from the player than
                // the aim container. Example: hand 0.5 out and hit 3 out uses the hit; a hit 0.3
                // out falls through to Reticle.
                if (direction.magnitude > magnitude)
                {
                    // This direction is not flattened, unlike the one Reticle stores, so it can
                    // carry a vertical component.
                    m_direction = localDir;
                    return target;
                }
            }

            return Reticle(ray);
        }

        private Vector3 CalculatePosition()
        {
            var ray = CinemachineCore.Instance.GetActiveBrain(0).OutputCamera.ScreenPointToRay(m_lastMousePosition);
            return Reticle(ray);
        }

        /// <summary>
        /// Both rays meet a plane at the aim container's height: the camera ray gives the cursor
        /// point, and a ray down the player's local up axis gives the player's point on that plane.
        /// </summary>
        private Vector3 Reticle(Ray ray)
        {
            var position = transform.position;
            var origin = new Ray(position, -transform.up);

            var point = AimTarget.position;

            var plane = new Plane(Vector3.up, point);

            plane.Raycast(ray, out var enter);
            plane.Raycast(origin, out var originEnter);

            var raycastPoint = ray.GetPoint(enter);
            var playerPoint = origin.GetPoint(originEnter);

            // Squared distances suffice for the comparison; the single square root is taken only
            // when the point must be clamped to the radius.
            var playerPointDist = (point - playerPoint).ProjectOntoPlane(Vector3.up).sqrMagnitude;
            var raycastPointDist = (raycastPoint - playerPoint).ProjectOntoPlane(Vector3.up).sqrMagnitude;

            if (raycastPointDist < playerPointDist)
            {
                // Scales the direction by the radius, e.g. a radius of 2 puts the point
                // 2 units out.
                return playerPoint + m_direction * Mathf.Sqrt(playerPointDist);
            }

            // Outside the radius, the heading follows the cursor, so a later clamp points the way
            // the cursor last was.
            m_direction = (raycastPoint - point).normalized;
            return raycastPoint;
        }

        public Vector2 WorldToMousePosition(Vector3 position)
        {
            var point = AimTarget.position;
            // Placed just below the plane and cast straight up, so the position is projected
            // vertically onto the aim plane before being converted to screen space; the screen
            // depth is dropped in the conversion to Vector2.
            position.y = point.y - EPSILON;
            var plane = new Plane(Vector3.up, point);
            var ray = new Ray(position, Vector3.up);
            plane.Raycast(ray, out var enter);
            return CinemachineCore.Instance.GetActiveBrain(0).OutputCamera.WorldToScreenPoint(ray.GetPoint(enter));
        }
    }
}
