using System;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles
{
    /// <summary>
    /// Unity sends trigger messages only when a Rigidbody is involved, which is why a Rigidbody and
    /// a Collider are required.
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    [RequireComponent(typeof(Collider))]
    public sealed class ParticleTrigger : MonoBehaviour
    {
        /// <summary>
        /// Called when a collider enters a particles trigger volume.
        /// </summary>
        public event Action<Collider> TriggerEnterEvent;

        private void OnTriggerEnter(Collider other)
        {
            TriggerEnterEvent?.Invoke(other);
        }
    }
}
