/*
 * Ward model that adds the sphere collider the grenade turns into a trigger and resizes to its
 * heal radius.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Explosive
{
    [RequireComponent(typeof(Collider))]
    public class MedicalWardModel : PartyBoxModel
    {
        [SerializeField] private SphereCollider m_healingCollider;

        public SphereCollider HealingCollider => m_healingCollider;
    }
}
