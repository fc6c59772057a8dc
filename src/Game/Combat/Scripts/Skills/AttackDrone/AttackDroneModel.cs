/*
 * Visual model of an attack drone. While active, it eases toward a follow transform every frame.
 * It can also turn toward a point at a capped angular speed. Activate and Deactivate only toggle
 * the flag that Update checks. Update reads m_follow, so a follow transform must be assigned, in
 * the inspector or through Follow, before activation.
 */
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Game.Combat.Scripts.Skills.AttackDrone
{
    public class AttackDroneModel : BaseModel
    {
        [SerializeField] private DamageableSearch m_damageableSearch;
        [SerializeField] private Transform m_out;
        [SerializeField] private Transform m_follow;
        [SerializeField] private float m_flyingSpeed;
        [SerializeField] private float m_rotationSpeed;

        public DamageableSearch DamageableSearch => m_damageableSearch;
        public Transform Out => m_out;
        public Transform Follow { set => m_follow = value; }
        public bool IsActive { get; private set; }

        public void Activate()
        {
            IsActive = true;
        }

        public void Deactivate()
        {
            IsActive = false;
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void LookAt(Vector3 position)
        {
            var lookTarget = Quaternion.LookRotation(position - transform.position);
            // RotateTowards caps the turn per frame at m_rotationSpeed degrees per second times
            // the frame time: 180 at 60 fps gives 3 degrees per frame.
            var step = m_rotationSpeed * Time.deltaTime;
            transform.rotation = Quaternion.RotateTowards(transform.rotation, lookTarget, step);
        }

        private void Update()
        {
            if (IsActive == false)
                return;

            var speed = m_flyingSpeed * Time.deltaTime;
            // The Lerp factor is a fraction of the remaining gap, not a distance. A speed of 5
            // with a 0.02 s frame covers 10% of the gap. On a frame long enough for the factor to
            // pass 1, Lerp clamps it and the drone snaps onto the target.
            transform.position = Vector3.Lerp(transform.position, m_follow.position, speed);
        }
    }
}
