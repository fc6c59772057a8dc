/*
 * Exposes the sphere collider and rigidbody assigned in the Inspector as read-only properties,
 * with no behaviour of its own.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New
{
    public class FieldModel : MonoBehaviour
    {
        [SerializeField]
        private SphereCollider m_collider;

        [SerializeField]
        private Rigidbody m_rigidbody;

        public SphereCollider Collider => m_collider;

        public Rigidbody Rigidbody => m_rigidbody;
    }
}
